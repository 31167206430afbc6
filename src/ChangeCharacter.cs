/*
 * Handles the player's switching between walking and driving or flying, and runs the shared HUD,
 * ammo, cash and pooled visual effects. Update polls keys and static request flags every frame.
 * Entering a vehicle runs through StartGetInVehicle, then OpenCloseDoor, then several frames of
 * OpenDoor, and ends in FinishEnteringVehicle. GetOffVehicle reverses this and points the camera
 * back at the player through EnableVehicle. The enter and exit steps share the Vehicle,
 * vehicleFsWantedVehicle, Entering, Open and timer fields. Initialize must run before Update,
 * because the vehicle and aim paths read the references it caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVP;
using UnityEngine.UI;

/// <summary>
/// Most [HideInInspector] references are filled at runtime rather than in the Inspector: Initialize
/// caches the player-side ones, and StartGetInVehicle sets Vehicle, viewConfig and the vehicle
/// script.
/// </summary>
public class ChangeCharacter : MonoBehaviour
{
    /// <summary>
    /// Static one-shot requests that act like pressing E or P on the next Update.
    /// PressedVehicleAction is cleared as soon as Update consumes it, while PressedParachute stays
    /// set until a parachute actually opens.
    /// </summary>
    public static bool PressedVehicleAction = false;
    public static bool PressedParachute = false;
    /// <summary>
    /// Initialize overwrites this from PlayerPrefs, writing 0.5 on first run, so the initializer
    /// value only holds until then.
    /// </summary>
    public static float MusicVolume = 50f;
    /// <summary>
    /// Change this through AddMoney so that CashText is refreshed along with it.
    /// </summary>
    public float Cash;

    [HideInInspector]
    public Transform PlayerTransform;
    [HideInInspector]
    public GameObject Vehicle;
    [Space(5)]
    [Header("GameObjects")]
    [HideInInspector]
    public GameObject CameraVehicle;
    [HideInInspector]
    public GameObject Player;
    [HideInInspector]
    public GameObject parachute;
    public GameObject DestroyedAirplane;
    public GameObject NewCarSparkle;
    public GameObject MoneyPrefab;
    public GameObject BloodSplash;
    public GameObject BloodParticle;
    public GameObject CarExplosion;
    public GameObject peopleFire;
    public GameObject CarSparkle;
    public GameObject GlassParticle;
    /// <summary>
    /// The weapon that was active when the player entered a vehicle. It is hidden for the ride and
    /// re-shown, with its ammo text, by GetOffVehicle.
    /// </summary>
    private GameObject AuxWeapon;
    public GameObject ExplosionImage;
    public GameObject FragGrenade;
    public GameObject Molotov;
    public GameObject fireExplosion;
    public GameObject FlameCycle;
    public GameObject textCollectible;
    public GameObject TankBullet, GunTrail, BulletHole, ParticleSplash, ParticleSmoke;
    [Space(5)]
    [Header("UI")]
    public GameObject[] DriveBrakeHandbrake, UIOnFootInterface;
    public GameObject MobileInputPanel;
    public GameObject MobileInputPanelFoot;
    public GameObject RadioMenu, WeaponMenu, JoystickObj, ArrowsObj, AircraftPanel;
    public GameObject FireWeaponBtn, ParachuteBtn;
    public Slider ZoomSniper;
    public GameObject AimButton, MissileBtn;
    public Image[] sniperScope;
    public GameObject JumpBtn, C4RemoteButton, GrenadeBtn, MolotovBtn, C4Btn;
    public UIBitmapFont FeedbackText;
    public UIBitmapFont GrenadeAmmoText;
    public EVP.VehicleViewConfig viewConfig;
    [HideInInspector]
    public EVP.VehicleCameraController vehicleCameraController;
    [HideInInspector]
    public PlayerDamageController playerDamageController;
    public Material DestroyedMat;
    public UIBitmapFont CashText;
    public UnityEngine.UI.Slider PlayerHealthSlider, PlayerStaminaSlider, PlayerGasSlider;
    public GameObject GameOverScreen;
    public TireParticleEmitter InWater, InGround;

    public UIBitmapFont AmmoText, UICarText;
    float t;

    [Space(5)]
    [Header("GunsVariables")]
    public GameObject[] Inventory;
    /// <summary>
    /// HasItemInventory and BulletsForEachGun are indexed in step with Inventory, so slot i in
    /// every ammo array refers to Inventory[i].
    /// </summary>
    public bool[] HasItemInventory;
    public int[] BulletsForEachGun;
    /// <summary>
    /// Magazine capacity per slot. IncreaseAmmo, ReduceAmmo and GetTotalAmmoCount all use it as the
    /// unit for converting loose rounds into spare magazines and back.
    /// </summary>
    public int[] MaxBulletsForEachGun = new int[] { 6, 9999, 9999, 26, 8, 9999, 9999, 18, 6, 9999, 9999, 9999 };
    /// <summary>
    /// Spare full magazines per slot. AmmoText shows this number after the dash.
    /// </summary>
    public int[] BulletsBoxForEachGun = new int[] { 10, 0, 0, 10, 10, 0, 0, 10, 10, 0, 0, 0 };
    [HideInInspector]
    public bool Reloading;

    [Space(2)]
    [Header("DamageVariables")]
    [HideInInspector]
    public TriggerGetPotentialTarget triggerTg;
    public float NearExplosionMultiplier = 20f;
    public RectTransform targetImage;
    public LayerMask ExplosionLayerDetection, ExplosionPlusPlayerLayer;
    public LayerMask GunMaskLayer;
    public CameraShake cameraShake;

    [HideInInspector]
    public Vector3 savedPlayerScale;
    [HideInInspector]
    public List<UnityEngine.GameObject> BulletHolePool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> BulletTrailPool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> FireExplosionPool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> ExplosionPool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> BloodParticlePool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> BloodQuadPool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> FlameMolotovPool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> SparklePool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> GlassParticlePool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> RpgBulletPool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> GrenadeLauncherPool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> C4Pool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> GrenadePool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> NewSparklePool = new List<UnityEngine.GameObject>();
    [HideInInspector]
    public List<UnityEngine.GameObject> SmokePool = new List<UnityEngine.GameObject>();

    public GameObject[] Pickups;
    [HideInInspector]
    public Rigidbody playerR;
    [HideInInspector]
    public Transform PlayerRightHand;
    [HideInInspector]
    public int bulletHoleIndex, BulletTrailIndex, FireExplosionPoolIndex, ExplosionPoolIndex, BloodParticleIndex, BloodQuadIndex, FlameMolotovPoolIndex, SparklePoolIndex, GlassParticleIndex, RpgBulletIndex, GrenadeLauncherIndex, C4Index, GrenadeIndex, NewsparkleIndex, SmokePoolIndex;
    /// <summary>
    /// Crosshair parking spot and translucent colours that UpdateTargetPosition uses when there is
    /// no target versus when one is locked.
    /// </summary>
    private Vector2 noTargetPosition = new Vector2(0, 200);
    private Color noTargetColor = new Color(1f, 1f, 1f, 0.54117647058823528f);
    private Color targetColor = new Color(1f, 0.10196078431372549f, 0.10196078431372549f, 0.54117647058823528f);
    bool isAiming;
    public enum ThrowableObject { C4, Molotov };
    [HideInInspector]
    public VehicleFindScript PotentialTarget, vehicleFsWantedVehicle;
    [HideInInspector]
    public VehicleLightManager PlayerVehicleLights;

    [HideInInspector]
    public ThrowableObject lastObject;
    public static float ThrotleAxis, DriveAxis, ReverseAxis, HandBrake, SteerAxis, MotoTilt;
    [HideInInspector]
    public bool inVehicle = false, AbleToParachute = false, Firing = false, ThrowGrenade = false, Remote = false, InParachute = false;
    [HideInInspector]
    public bool RotateCameraState;
    /// <summary>
    /// Camera far clip distances per mode. FinishEnteringVehicle applies the vehicle ones, and
    /// Initialize applies PlayerFar.
    /// </summary>
    const float AirplaneFar = 1000, HelicopterFar = 500, CarFar = 300, PlayerFar = 200;
    [HideInInspector]
    public float CameraMinDistance, CameraDistance, CameraHeight;
    /// <summary>
    /// True from StartGetInVehicle until GetOffVehicle. It lets a door opening finish an entry,
    /// while the door opening on exit only animates.
    /// </summary>
    bool Entering;
    /// <summary>
    /// 0 means the left door, swung to +45 degrees on z; 1 means the right door, swung to -45.
    /// </summary>
    int DoorSelected;
    Transform DoorToAnimate;

    /// <summary>
    /// Player position in the vehicle's local space. The sign of its x component picks the door
    /// side.
    /// </summary>
    Vector3 PlayerLocalPos;
    public GameObject cameraIcon;
    public GameObject cameraHelpIcon;

    private float timer = 0;
    public static bool Accelerometer, AlternativeControl, VibrateIsEnabled;
    /// <summary>
    /// While true, Update calls OpenDoor every frame until the delay elapses.
    /// </summary>
    private bool Open;
    /// <summary>
    /// Seconds a car door is held open before CloseDoor resets it.
    /// </summary>
    private const float delay = 0.75f;

    /// <summary>
    /// Taken from the same CameraVehicle component as vehicleCameraController. EnableVehicle and
    /// RecalculatePlayerCameraSettings fetch it again if it is null.
    /// </summary>
    private EVP.VehicleCameraController cameraController;
    public static bool CarIsInAir;
    public static int FeedTextOnScreenCount = 0;
    [HideInInspector]
    public const int BulletTrailPoolMax = 10;
    /// <summary>
    /// Makes FinishEnteringVehicle run only once per door opening, even though OpenDoor runs on
    /// many frames. OpenDoor clears it when the door closes.
    /// </summary>
    private bool lockEnteringVehicle = false;

    /// <summary>
    /// Caches the player, camera and damage references and reads the player's default view
    /// settings. It also loads control and volume preferences into the static fields.
    /// </summary>
    public void Initialize()
    {
        PlayerTransform = Player.transform;
        playerR = Player.GetComponent<Rigidbody>();
        cameraController = CameraVehicle.GetComponent<EVP.VehicleCameraController>();
        EVP.VehicleViewConfig viewconfig = Player.GetComponent<EVP.VehicleViewConfig>();
        CameraMinDistance = viewconfig.viewMinDistance;
        CameraDistance = viewconfig.viewDistance;
        CameraHeight = viewconfig.viewHeight;
        vehicleCameraController = CameraVehicle.GetComponent<EVP.VehicleCameraController>();
        triggerTg = PlayerTransform.Find("TriggerColliderGun").GetComponent<TriggerGetPotentialTarget>();
        playerDamageController = Player.GetComponent<PlayerDamageController>();
        savedPlayerScale = PlayerTransform.localScale;
        vehicleCameraController.thisCam.farClipPlane = PlayerFar;

        // First-run setup: only when the stored marker differs from this value are default volume
        // and control scheme written, so later launches keep the user's settings.
        if (PlayerPrefs.GetInt("MusicVolumeIsSet") != 6969)
        {
            PlayerPrefs.SetInt("MusicVolumeIsSet", 6969);
            PlayerPrefs.SetFloat("MusicVolume", 0.5f);
            PlayerPrefs.SetInt("Control", 1);
        }
        ChangeCharacter.MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
        AlternativeControl = PlayerPrefs.GetInt("Control") == 1;
        Accelerometer = PlayerPrefs.GetInt("Accelerometer") == 1;
        VibrateIsEnabled = PlayerPrefs.GetInt("Vibrate") == 1;
        // The crosshair's grandparent, which UpdateTargetPosition uses to convert screen points
        // into the crosshair's anchored space.
        targetImageParent = targetImage.parent.parent.GetComponent<RectTransform>();
    }

    void Update()
    {
        // Points the camera back at the current Vehicle using its view config. It does nothing if
        // no vehicle has been selected yet.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            EnableVehicle(Vehicle);
        }

        if (!inVehicle)
        {
            // The flag is cleared before acting so that a button press triggers only once. The
            // on-foot aim update is skipped on the frame an entry starts.
            if (Input.GetKeyDown(KeyCode.E) || PressedVehicleAction)
            {
                PressedVehicleAction = false;
                StartGetInVehicle();
            }
            else
            {
                AdjustTargetAndAim();
            }
        }
        else if (inVehicle)
        {
            if (Input.GetKeyDown(KeyCode.E) || PressedVehicleAction)
            {
                PressedVehicleAction = false;
                GetOffVehicle();
            }
        }

        if (AbleToParachute && !inVehicle)
        {
            if (Input.GetKeyDown(KeyCode.P) || PressedParachute)
            {
                // The parachute view uses a wider camera (min 15, distance 20, height 8). These
                // values are written into the player's view config and then pushed to the camera.
                var viewconfigLocal = Player.GetComponent<EVP.VehicleViewConfig>();
                viewconfigLocal.viewMinDistance = 15;
                viewconfigLocal.viewDistance = 20;
                viewconfigLocal.viewHeight = 8;
                RecalculatePlayerCameraSettings();
                parachute.SetActive(true);
                // Parachuting runs every 0.1 s and raises the player's rigidbody drag until it
                // reaches 2.5, then cancels itself.
                InvokeRepeating("Parachuting", 0, 0.1f);
                AbleToParachute = false;
                PressedParachute = false;
                if (TGTools.isMobilePlatform())
                    FireWeaponBtn.SetActive(true);
            }
        }

        // Runs every frame, whether on foot or in a vehicle, so pooled bullet trails keep moving.
        AddTrailVelocity();

        if (Open)
            OpenDoor(DoorSelected);
    }
    /// <summary>
    /// Called by Update on each frame while Open is set. For the first 0.75 s it holds the door at
    /// its open angle, and on entry it finishes entering once, on the first such frame. After that
    /// it resets the timer and closes the door.
    /// </summary>
    private void OpenDoor(int Door)
    {
        float deltaTime = Time.deltaTime;
        timer += deltaTime;
        if (timer < delay)
        {
            if (DoorToAnimate != null)
            {
                if (Door == 0)
                {
                    DoorToAnimate.localEulerAngles = new Vector3(0, 0, 45);
                }
                else
                {
                    DoorToAnimate.localEulerAngles = new Vector3(0, 0, -45);
                }
            }

            // During exit Entering is false, so the door only animates and the player stays out of
            // the vehicle.
            if (!lockEnteringVehicle && Entering)
            {
                FinishEnteringVehicle();
                lockEnteringVehicle = true;
            }
        }
        else
        {
            timer = 0;
            Open = false;
            CloseDoor(Door);
            lockEnteringVehicle = false;
        }
    }
    /// <summary>
    /// Resets the door rotation and re-enables the Animation that OpenCloseDoor turned off, so the
    /// door's own animation takes over again.
    /// </summary>
    private void CloseDoor(int Door)
    {
        if (DoorToAnimate != null)
        {
            DoorToAnimate.localEulerAngles = new Vector3(0, 0, 0);
            DoorToAnimate.GetComponent<Animation>().enabled = true;
        }

        timer = 0;
    }

    [Header("Other Fields")]
    public AudioSource MoneyGetAudio;
    /// <summary>
    /// Picks the nearest intact vehicle within 5 units and rejects dead or ragdolled players,
    /// destroyed vehicles and cars moving too fast. It then switches the camera, stashes the active
    /// weapon and either enters at once (motorcycles and tanks) or opens a door first.
    /// </summary>
    void StartGetInVehicle()
    {
        if (playerDamageController.isDead)
        {
            return;
        }

        List<VehicleFindScript> LtargetVehicles = new List<VehicleFindScript>();
        // Only colliders on ExplosionLayerDetection that are tagged Car, Helicopter or Airplane
        // count. Other colliders in range are ignored.
        Collider[] colliders = Physics.OverlapSphere(PlayerTransform.position, 5, ExplosionLayerDetection);// check if is near from any vehicle, air, ground
        if (colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].CompareTag("Car") || colliders[i].CompareTag("Helicopter") || colliders[i].CompareTag("Airplane"))
                {
                    VehicleFindScript col = colliders[i].GetComponent<VehicleFindScript>();
                    LtargetVehicles.Add(col);
                }
            }
        }

        // Checked after the scan but before any field is changed, so a ragdolled player leaves all
        // state as it was.
        if (playerDamageController.RagdollEnabled)
            return;

        VehicleFindScript vehfindscript = GetClosestEnemy(LtargetVehicles); // find the closest vehicle
        if (vehfindscript != null)
        {
            Vehicle = vehfindscript.gameObject;
            // Only cars provide a light manager and a view config here. For helicopters and
            // airplanes those fields keep their earlier values.
            if (vehfindscript.vehicleCategory == VehicleCategory.Car)
            {
                PlayerVehicleLights = vehfindscript.vehicleDamage.CarFather.GetComponent<VehicleLightManager>();
                viewConfig = Vehicle.GetComponent<EVP.VehicleViewConfig>();
            }
        }
        else return;

        PressedVehicleAction = false;
        vehicleFsWantedVehicle = vehfindscript;//get a reference to this vehicle script
        if (vehicleFsWantedVehicle.isDestroyed)
        {
            Vehicle = null;
            vehicleFsWantedVehicle = null;
            return;
        }
        if (vehicleFsWantedVehicle.vehicleCategory == VehicleCategory.Car && vehicleFsWantedVehicle.vehicleDamage.m_vehicle.speed > 15)
        {
            return; // cannot enter vehicles going fast
        }

        UICarText.gameObject.SetActive(true);
        UICarText.text = vehicleFsWantedVehicle.UIName;

        // The camera switches to the vehicle before the door animation, so it already follows the
        // vehicle while entry completes.
        EnableVehicle(Vehicle);
        if (vehicleFsWantedVehicle.HasMissiles)
        {
            if (TGTools.isMobilePlatform())
                MissileBtn.SetActive(true);
            vehicleFsWantedVehicle.customAim.SetActive(true);
        }

        targetImage.gameObject.SetActive(false);
        vehicleFsWantedVehicle.PlayerInsideThisVehicle = true;

        AuxWeapon = null;
        // If more than one inventory item is active, the last one in array order is the one
        // stashed.
        for (int i = 0; i < Inventory.Length; i++)
        {
            if (Inventory[i].activeSelf)
            {
                AuxWeapon = Inventory[i];
            }
        }
        if (AuxWeapon)
        {
            AuxWeapon.SetActive(false);
            AimButton.SetActive(false);
            FireWeaponBtn.SetActive(false);
        }
        PressedVehicleAction = false;

        Entering = true;
        // Motorcycles and tanks skip the door animation and finish entering on the same frame.
        if (vehicleFsWantedVehicle.IsMotorcycle || vehicleFsWantedVehicle.Istank)
            FinishEnteringVehicle();
        else
            OpenCloseDoor();
    }

    /// <summary>
    /// Works out which side of the vehicle the player is on and starts the matching door animation
    /// for cars. Airplanes and helicopters skip any door and finish the entry right away.
    /// GetOffVehicle also calls it, with Entering false, to open the door on exit.
    /// </summary>
    void OpenCloseDoor()
    {
        if (Vehicle != null)
        {
            PlayerLocalPos = Vehicle.transform.InverseTransformPoint(PlayerTransform.position);
        }
        else
        {
            if (Entering)//something destroyed this vehicle, must set back
                FinishEnteringVehicle();
            else
                return;
        }
        switch (vehicleFsWantedVehicle.vehicleCategory)
        {
            case VehicleCategory.Car:
                if (vehicleFsWantedVehicle.IsMotorcycle || vehicleFsWantedVehicle.Istank)//if a moto or a tank, dont open doors
                {
                    if (Entering)
                        FinishEnteringVehicle();
                    return;
                }
                // Holds the car's brakes while the door is used.
                vehicleFsWantedVehicle.vehicleDamage.m_vehicle.brakeInput = 1;
                // Negative local x means the player stands on the car's left. At exactly 0 neither
                // branch runs and no door opens.
                if (PlayerLocalPos.x < 0)
                {
                    for (int i = 0; i < vehicleFsWantedVehicle.vehicleDamage.DropParts.Length; i++)
                    {
                        // Names are compared in lower case, and names that also contain the
                        // back-door text are excluded, so only the front door on that side is
                        // picked.
                        if (vehicleFsWantedVehicle.vehicleDamage.DropParts[i].name.ToLower().Contains("leftdoor") && !vehicleFsWantedVehicle.vehicleDamage.DropParts[i].name.ToLower().Contains("leftdoorback"))
                        {
                            // The part's Animation is switched off so that the fixed euler angles
                            // set by OpenDoor are not overwritten. CloseDoor switches it back on.
                            vehicleFsWantedVehicle.vehicleDamage.DropParts[i].GetComponent<Animation>().enabled = false;
                            DoorToAnimate = vehicleFsWantedVehicle.vehicleDamage.DropParts[i].GetComponent<Transform>();
                            break;
                        }
                    }
                    DoorSelected = 0;
                    Open = true;
                }
                else if (PlayerLocalPos.x > 0)
                {
                    for (int i = 0; i < vehicleFsWantedVehicle.vehicleDamage.DropParts.Length; i++)
                    {
                        if (vehicleFsWantedVehicle.vehicleDamage.DropParts[i].name.ToLower().Contains("rightdoor") && !vehicleFsWantedVehicle.vehicleDamage.DropParts[i].name.ToLower().Contains("rightdoorback"))
                        {
                            vehicleFsWantedVehicle.vehicleDamage.DropParts[i].GetComponent<Animation>().enabled = false;
                            DoorToAnimate = vehicleFsWantedVehicle.vehicleDamage.DropParts[i].GetComponent<Transform>();
                            break;
                        }
                    }
                    DoorSelected = 1;
                    Open = true;
                }
                break;
            case VehicleCategory.Airplane:
                if (Entering)
                    FinishEnteringVehicle();
                break;
            case VehicleCategory.Helicopter:
                if (Entering)
                    FinishEnteringVehicle();
                break;
            default:
                break;
        }
    }
    void PositionPlayerInVehicle()
    {
        string s = Vehicle.name.ToUpper();
        string[] tempArr = new string[] { "TAXI", "TANKPREFAB", "TRUCK", "SCHOOLBUS", "POLICECAR", "DEFAULTCAR", "SUV", "LINGUO", "LAMBORGHETTI", "MUSTANG" };
        for (int Incrementor = 0; Incrementor < tempArr.Length; Incrementor++)
        {
            if (s.StartsWith(tempArr[Incrementor]))
                return;
        }
    }
    /// <summary>
    /// Marks the player as inside, swaps the on-foot UI for vehicle controls and sets the far clip
    /// plane for the vehicle type. For cars it also re-enables the EVP input and controller and
    /// makes the body non-kinematic so it can be driven.
    /// </summary>
    public void FinishEnteringVehicle()
    {
        inVehicle = true;
        if (TGTools.isMobilePlatform())
            MobileInputPanel.SetActive(true);
        MobileInputPanelFoot.SetActive(false);
        for (int i = 0; i < UIOnFootInterface.Length; i++)
        {
            UIOnFootInterface[i].SetActive(false);
        }
        if (vehicleFsWantedVehicle.vehicleCategory == VehicleCategory.Car)
        {
            // On mobile, accelerometer steering hides both on-screen controls. Otherwise the
            // Control preference chooses arrows (1) or the joystick.
            if (TGTools.isMobilePlatform())
            {
                if (!Accelerometer)
                {
                    if (AlternativeControl)
                    {
                        ArrowsObj.SetActive(true);
                        JoystickObj.SetActive(false);
                    }
                    else
                        JoystickObj.SetActive(true);
                }
                else
                {
                    ArrowsObj.SetActive(false);
                    JoystickObj.SetActive(false);
                }
            }
            Vehicle.GetComponent<EVP.VehicleStandardInput>().enabled = true;
            Vehicle.GetComponent<EVP.VehicleController>().enabled = true;
            Vehicle.GetComponent<Rigidbody>().drag = 0.1f;
            Vehicle.GetComponent<Rigidbody>().isKinematic = false;
            vehicleCameraController.thisCam.farClipPlane = CarFar;
        }
        else if (vehicleFsWantedVehicle.vehicleCategory == VehicleCategory.Airplane)
        {
            if (TGTools.isMobilePlatform())
            {
                if (Accelerometer)
                {
                    JoystickObj.SetActive(false);
                    ArrowsObj.SetActive(false);
                }
            }
            // A flown airplane uses lower linear drag (0.1) than a parked one (0.3, set in
            // GetOffVehicle). The throttle slider is reset to 0 each time the plane is entered.
            vehicleFsWantedVehicle.ThisBody.drag = 0.1f;
            vehicleFsWantedVehicle.ThisBody.angularDrag = 0.05f;
            AircraftPanel.SetActive(true);
            AircraftPanel.GetComponentInChildren<Slider>().value = 0;
            vehicleCameraController.thisCam.farClipPlane = AirplaneFar;
        }
        else if (vehicleFsWantedVehicle.vehicleCategory == VehicleCategory.Helicopter)
        {
            if (TGTools.isMobilePlatform())
            {
                if (Accelerometer)
                {
                    JoystickObj.SetActive(false);
                    ArrowsObj.SetActive(false);
                }
            }
            vehicleCameraController.thisCam.farClipPlane = HelicopterFar;
        }
    }

    /// <summary>
    /// Restores the on-foot UI and stashed weapon, sets parked drag on the vehicle and allows a
    /// parachute when leaving aircraft. It ends by pointing the camera at the player. It relies on
    /// vehicleFsWantedVehicle still referring to the vehicle being left.
    /// </summary>
    public void GetOffVehicle()
    {
        Entering = false;
        if (vehicleFsWantedVehicle.HasMissiles)
        {
            vehicleFsWantedVehicle.customAim.SetActive(false);
        }
        targetImage.gameObject.SetActive(true);
        // Entering was cleared just above, so this only animates the door and does not re-enter.
        OpenCloseDoor();
        if (TGTools.isMobilePlatform())
        {
            for (int i = 0; i < UIOnFootInterface.Length; i++)
            {
                UIOnFootInterface[i].SetActive(true);
            }
        }
        else
        {
            cameraIcon.SetActive(true);
            cameraHelpIcon.SetActive(true);
        }
        if (MissileBtn.activeSelf)
            MissileBtn.SetActive(false);
        // Also looks up the weapon's slot so that AmmoText shows that gun's magazine and spare
        // count again.
        if (AuxWeapon)
        {
            AuxWeapon.SetActive(true);
            for (int i = 0; i < Inventory.Length; i++)
            {
                if (Inventory[i] == AuxWeapon)
                {
                    UpdateAmmoOnGunEnable(i);
                    break;
                }
            }
            if (TGTools.isMobilePlatform())
            {
                FireWeaponBtn.SetActive(true);
                // An active zoom slider is taken to mean the stashed weapon is the sniper, so the
                // aim button is restored.
                if (ZoomSniper.IsActive())//uses sniper
                    AimButton.SetActive(true);
            }
        }

        CarIsInAir = false;
        inVehicle = false;
        if (TGTools.isMobilePlatform())
        {
            MobileInputPanel.SetActive(false);
            MobileInputPanelFoot.SetActive(true);
        }
        //Recalculate Player CameraVehicle 
        if (vehicleFsWantedVehicle.vehicleCategory == VehicleCategory.Car)
        {
            // The camera target is set one frame later by DelaySetCamera, which replaces the
            // target EnableVehicle(Player) sets at the end of this method.
            Vehicle.GetComponent<Rigidbody>().drag = 0.3f;
            StartCoroutine(DelaySetCamera());
        }
        else if (vehicleFsWantedVehicle.vehicleCategory == VehicleCategory.Airplane)
        {
            // Moves the player 2.5 units up and 1 back in the player's own space, placing them
            // clear of the airplane.
            Player.transform.Translate(0, 2.5f, -1, Space.Self);
            vehicleFsWantedVehicle.ThisBody.drag = 0.3f;
            vehicleFsWantedVehicle.ThisBody.angularDrag = 0.05f;
            AbleToParachute = true;
            FireWeaponBtn.SetActive(false);
            AircraftPanel.SetActive(false);
        }
        else if (vehicleFsWantedVehicle.vehicleCategory == VehicleCategory.Helicopter)
        {
            AbleToParachute = true;
            FireWeaponBtn.SetActive(false);
            AircraftPanel.SetActive(false);
        }
        PressedVehicleAction = false;
        vehicleFsWantedVehicle.PlayerInsideThisVehicle = false;
        EnableVehicle(Player);
    }
    /// <summary>
    /// Waits one frame, then aims the camera at the player's CamTarget child. This overrides
    /// whatever EnableVehicle chose on the exit frame.
    /// </summary>
    IEnumerator DelaySetCamera()
    {
        yield return null;
        CameraVehicle.GetComponent<EVP.VehicleCameraController>().target = PlayerTransform.Find("CamtargetParent").Find("CamTarget");
    }
    /// <summary>
    /// Runs only while the camera object is active in the hierarchy. When the gun trigger collider
    /// holds no targets, the potential target is cleared.
    /// </summary>
    private void AdjustTargetAndAim()
    {
        if (!CameraVehicle.activeInHierarchy)
            return;

        if (triggerTg.targets.Count == 0)
        {
            PotentialTarget = null;
        }
    }
    /// <summary>
    /// The rise per call depends on the frame's deltaTime. At 60 fps each 0.1 s call adds about
    /// 0.25, so drag climbs from 0 to 2.5 in roughly ten calls, about one second.
    /// </summary>
    void Parachuting()
    {
        InParachute = true;
        if (playerR.drag < 2.5f)
        {
            playerR.drag += Time.deltaTime * 15;
        }
        else
        {
            CancelInvoke("Parachuting");
        }
    }

    /// <summary>
    /// Adds a signed amount to Cash, clamps it to the float limits if the sum moves the wrong way,
    /// then refreshes the HUD text.
    /// </summary>
    public void AddMoney(float Value)
    {
        float oldCash = Cash;
        Cash += Value;
        if (Value > 0 && Cash < oldCash)//overflow protection
        {
            Cash = float.MaxValue;
        }
        else if (Value < 0 && Cash > oldCash)//overflow protection
        {
            Cash = float.MinValue;
        }
        // Formats with group separators and no decimals, then turns commas into dots. Under a
        // culture that groups with commas, 1234567 shows as 1.234.567.
        CashText.text = Cash.ToString("n0").Replace(",", ".");
    }
    public void FireWeapon(bool State)
    {
    }

    /// <summary>
    /// Points the shared camera at any object using that object's VehicleViewConfig. With a config
    /// it copies the follow and orbit distances and heights and starts the orbit from the object's
    /// current rotation. Without one it only sets the target. A null argument leaves the camera
    /// untouched.
    /// </summary>
    public void EnableVehicle(GameObject vehicle)
    {
        if (vehicle == null)
            return;

        if (!cameraController)
            cameraController = CameraVehicle.GetComponent<EVP.VehicleCameraController>();
        vehicleCameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollowAndMouseAxis;
        EVP.VehicleViewConfig viewconfig = vehicle.GetComponent<EVP.VehicleViewConfig>();
        if (viewconfig != null)
        {
            cameraController.target = viewconfig.lookAtPoint != null ? viewconfig.lookAtPoint : vehicle.transform;
            cameraController.targetFixedPosition = viewconfig.driverView;
            cameraController.smoothFollowSettings.distance = viewconfig.viewDistance;
            cameraController.smoothFollowSettings.height = viewconfig.viewHeight;
            cameraController.smoothFollowSettings.rotationDamping = viewconfig.viewDamping;
            cameraController.orbitSettings.distance = viewconfig.viewDistance;
            cameraController.orbitSettings.minDistance = viewconfig.viewMinDistance;

            // Seeding the orbit angles from the vehicle's yaw and pitch makes the camera start
            // behind the vehicle instead of keeping the previous view angle.
            vehicleCameraController.m_orbitX = vehicle.transform.eulerAngles.y;
            vehicleCameraController.m_orbitY = vehicle.transform.eulerAngles.x;
            vehicleCameraController.m_orbitDistance = viewconfig.viewDistance;
        }
        else
        {
            cameraController.target = vehicle.transform;
        }
        cameraController.ResetCamera();
    }
    /// <summary>
    /// Like EnableVehicle, but always reads the player's view config and defaults the target to the
    /// player's CamTarget child. It leaves the orbit angles alone, so the current view direction is
    /// kept.
    /// </summary>
    public void RecalculatePlayerCameraSettings()
    {
        if (!cameraController)
            cameraController = CameraVehicle.GetComponent<EVP.VehicleCameraController>();
        vehicleCameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollowAndMouseAxis;
        EVP.VehicleViewConfig viewconfig = Player.GetComponent<EVP.VehicleViewConfig>();
        if (viewconfig != null)
        {
            cameraController.target = viewconfig.lookAtPoint != null ? viewconfig.lookAtPoint : PlayerTransform.Find("CamtargetParent").Find("CamTarget");
            cameraController.targetFixedPosition = viewconfig.driverView;
            cameraController.smoothFollowSettings.distance = viewconfig.viewDistance;
            cameraController.smoothFollowSettings.height = viewconfig.viewHeight;
            cameraController.smoothFollowSettings.rotationDamping = viewconfig.viewDamping;
            cameraController.orbitSettings.distance = viewconfig.viewDistance;
            cameraController.orbitSettings.minDistance = viewconfig.viewMinDistance;
        }
        cameraController.ResetCamera();
    }

    /// <summary>
    /// Toggles isAiming. The true state leaves sniper mode, hides the scope images and sets a
    /// 30-degree field of view with automatic camera configuration off. The false state switches
    /// the camera to Sniper mode and shows the scope and zoom slider.
    /// </summary>
    public void AimSniper()
    {
        isAiming = !isAiming;
        if (isAiming)
        {
            vehicleCameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollowAndMouseAxis;
            for (int i = 0; i < sniperScope.Length; i++)
            {
                sniperScope[i].enabled = false;
            }
            ZoomSniper.gameObject.SetActive(false);
            vehicleCameraController.configureCamera = false;
            vehicleCameraController.thisCam.fieldOfView = 30;
        }
        else
        {
            vehicleCameraController.mode = EVP.VehicleCameraController.Mode.Sniper;
            for (int i = 0; i < sniperScope.Length; i++)
            {
                sniperScope[i].enabled = true;
            }
            ZoomSniper.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Forces the non-scoped camera state and sets isAiming to true, so the next AimSniper call
    /// flips to false and opens the scope again.
    /// </summary>
    public void CloseSniperScope()
    {
        isAiming = true;
        vehicleCameraController.mode = EVP.VehicleCameraController.Mode.SmoothFollowAndMouseAxis;
        for (int i = 0; i < sniperScope.Length; i++)
        {
            sniperScope[i].enabled = false;
        }
        ZoomSniper.gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds loose rounds to a slot and keeps the magazine at or below capacity by moving whole
    /// magazines into the spare count. Example with capacity 6, magazine 4, spares 10, adding 15:
    /// the first loop leaves 3 and spares 12, then the magazine becomes 7, so the second loop gives
    /// magazine 1 and spares 13. The total rises from 64 to 79.
    /// </summary>
    public void IncreaseAmmo(int index, int bullets)
    {
        if (bullets > MaxBulletsForEachGun[index])
        {
            do
            {
                bullets -= MaxBulletsForEachGun[index];
                BulletsBoxForEachGun[index]++;
            }
            while (bullets > MaxBulletsForEachGun[index]);
        }

        BulletsForEachGun[index] += bullets;

        // Also catches overflow that comes from rounds already in the magazine, which the first
        // loop does not count.
        while (BulletsForEachGun[index] > MaxBulletsForEachGun[index])//organize magazines
        {
            BulletsBoxForEachGun[index]++;
            BulletsForEachGun[index] -= MaxBulletsForEachGun[index];
        }
    }

    /// <summary>
    /// Fires one round from a slot. When the magazine empties and a spare exists, it refills to
    /// capacity and starts a one-second reload. Example with capacity 6, magazine 1, spares 2: the
    /// text ends as 6-1. With an empty magazine nothing changes.
    /// </summary>
    public void ReduceAmmo(int index)
    {
        if (BulletsBoxForEachGun[index] >= -1 && BulletsForEachGun[index] > 0)
        {
            BulletsForEachGun[index]--;
            if (BulletsForEachGun[index] < 1)
            {
                if (BulletsBoxForEachGun[index] > 0)
                {
                    BulletsForEachGun[index] = MaxBulletsForEachGun[index];
                    BulletsBoxForEachGun[index]--;
                }
                Reloading = true;
                Invoke("Reload", 1);
            }
            AmmoText.text = BulletsForEachGun[index] + "-" + BulletsBoxForEachGun[index];
        }
    }
    public void UpdateAmmoOnGunEnable(int index)
    {
        AmmoText.text = BulletsForEachGun[index] + "-" + BulletsBoxForEachGun[index];
    }

    /// <summary>
    /// Loose rounds plus spares times capacity. For example, 3 + 2 × 6 = 15.
    /// </summary>
    public int GetTotalAmmoCount(int index)
    {
        return BulletsForEachGun[index] + (BulletsBoxForEachGun[index] * MaxBulletsForEachGun[index]);
    }

    void Reload()
    {
        Reloading = false;
    }

    public void EnableMira(bool state)
    {
        targetImage.gameObject.SetActive(state);
    }

    /// <summary>
    /// Marks every inventory slot as owned and, if asked, adds the same number of rounds to each
    /// slot through IncreaseAmmo.
    /// </summary>
    public void CheatGuns(bool IncreaseAmmoTo, int bullets)
    {
        for (int i = 0; i < Inventory.Length; i++)
        {
            HasItemInventory[i] = true;
            if (IncreaseAmmoTo)
                IncreaseAmmo(i, bullets);
        }
    }
    /// <summary>
    /// Moves the crosshair over a world point, or parks it when given Vector3.zero, which this
    /// method treats as no target. A real target at the world origin would therefore also park it.
    /// </summary>
    public void UpdateTargetPosition(Vector3 worldPosition)
    {
        if (worldPosition == Vector3.zero)
        {
            targetImage.anchoredPosition = noTargetPosition;
            targetImage.GetComponent<Image>().color = noTargetColor;
        }
        else
        {
            // Screen position relative to the grandparent's position, divided by its x scale to
            // get unscaled canvas units. The same scale is assumed for both axes.
            targetImage.anchoredPosition = (Vector2)((cameraController.thisCam.WorldToScreenPoint(worldPosition) - targetImageParent.position) * (1 / targetImageParent.localScale.x));
            var invert = (targetImage.parent.GetComponent<RectTransform>());
            // Shifts the crosshair down by half of its parent's top offset.
            targetImage.anchoredPosition = new Vector2(targetImage.anchoredPosition.x, targetImage.anchoredPosition.y - invert.offsetMax.y / 2);
            targetImage.GetComponent<Image>().color = targetColor;
        }
    }
    /// <summary>
    /// Set once in Initialize. UpdateTargetPosition needs it, so Initialize must have run first.
    /// </summary>
    Transform targetImageParent;
    /// <summary>
    /// Spawns or recycles a molotov flame that disables itself after 20 seconds. If the player is
    /// within 25 units, it also triggers camera shake and the explosion overlay.
    /// </summary>
    public void CreateFlame(Vector3 ExplosionPos, Quaternion ExplosionRot, Vector3 TranslateOffset)
    {
        // The first 10 flames are new instances. After that the oldest slot in round-robin order
        // is moved, re-enabled and given a fresh 20-second timer.
        if (FlameMolotovPool.Count < BulletTrailPoolMax)
        {
            GameObject flameClone = Instantiate(FlameCycle, ExplosionPos + TranslateOffset, ExplosionRot);
            FlameMolotovPool.Add(flameClone);
            flameClone.GetComponent<OnlyDisableAfterSeconds>().DelayDisable(20);
        }
        else
        {
            FlameMolotovPool[FlameMolotovPoolIndex].transform.position = ExplosionPos + TranslateOffset;
            FlameMolotovPool[FlameMolotovPoolIndex].transform.rotation = ExplosionRot;
            FlameMolotovPool[FlameMolotovPoolIndex].SetActive(true);
            FlameMolotovPool[FlameMolotovPoolIndex].GetComponent<OnlyDisableAfterSeconds>().DelayDisable(20);
            FlameMolotovPoolIndex++;
            // Wraps after index 9, which matches the cap of 10.
            if (FlameMolotovPoolIndex > 9)
                FlameMolotovPoolIndex = 0;
        }
        // Shake force is distance divided by 25, so an explosion 10 units away gives 0.4. At 25
        // units or more there is no shake or overlay.
        float dis = Vector3.Distance(PlayerTransform.position, ExplosionPos);
        if (dis < 25)
        {
            cameraShake.ShakeForce = dis / 25;
            ExplosionImage.SetActive(true);
        }
    }
    /// <summary>
    /// Moves every active pooled trail 100 units per second along its local forward axis. Trails
    /// that are turned off stay where they are until reused.
    /// </summary>
    private void AddTrailVelocity()
    {
        if (BulletTrailPool.Count < 1)
            return;
        for (int i = 0; i < BulletTrailPool.Count; i++)
        {
            if (BulletTrailPool[i].activeSelf)
            {
                BulletTrailPool[i].transform.Translate(0, 0, 100 * Time.deltaTime, Space.Self);
            }
        }
    }
    /// <summary>
    /// Returns the nearest candidate that is not destroyed, comparing squared distances to avoid
    /// square roots. With vehicles 3 and 4 units away, it compares 9 against 16 and picks the
    /// first. An empty list, or one with only destroyed vehicles, gives null.
    /// </summary>
    private VehicleFindScript GetClosestEnemy(List<VehicleFindScript> Targets)
    {
        if (Targets.Count > 0)
        {
            VehicleFindScript bestTarget = null;
            float closestDistanceSqr = Mathf.Infinity;
            UnityEngine.Vector3 currentPosition = PlayerTransform.position;
            for (int i = 0; i < Targets.Count; i++)
            {
                if (Targets[i].isDestroyed)
                    continue;

                UnityEngine.Vector3 directionToTarget = Targets[i].transform.position - currentPosition;
                float dSqrToTarget = directionToTarget.sqrMagnitude;
                if (dSqrToTarget < closestDistanceSqr)
                {
                    closestDistanceSqr = dSqrToTarget;
                    bestTarget = Targets[i];
                }
            }
            if (bestTarget != null)
            {
                return bestTarget;
            }
            else
                return null;
        }
        else
            return null;
    }
    /// <summary>
    /// Spawns or recycles a bullet trail at the muzzle offset, pushes it one frame ahead and sets
    /// it to disable itself after the estimated flight time.
    /// </summary>
    public void CreateGunTrail(Transform gunPoint, float particleOffset, float bulletSpeed, Vector3 targetPosition)
    {
        float duration; //time of gun trail to disappear
        // Flight time is distance divided by speed, so a target 50 units away at speed 250 gives
        // 0.2 seconds before the trail disappears.
        duration = Vector3.Distance(gunPoint.position + gunPoint.forward * particleOffset, targetPosition) / bulletSpeed;//automatically calculate the trail end distance
        if (BulletTrailPool.Count < BulletTrailPoolMax)
        {
            GameObject gunTrailIns = Instantiate(GunTrail, gunPoint.position + gunPoint.forward * particleOffset, gunPoint.rotation);//instantiate new
            BulletTrailPool.Add(gunTrailIns);
            // Advancing by one frame of travel at spawn keeps the trail from starting inside the
            // gun model.
            gunTrailIns.transform.Translate(0, 0, bulletSpeed * Time.deltaTime, Space.Self);
            gunTrailIns.GetComponent<OnlyDisableAfterSeconds>().DelayDisable(duration);
        }
        else
        {
            BulletTrailPool[BulletTrailIndex].transform.position = gunPoint.position + gunPoint.forward * particleOffset;
            BulletTrailPool[BulletTrailIndex].transform.rotation = gunPoint.rotation;
            BulletTrailPool[BulletTrailIndex].transform.Translate(0, 0, bulletSpeed * Time.deltaTime, Space.Self);
            BulletTrailPool[BulletTrailIndex].SetActive(true);
            BulletTrailPool[BulletTrailIndex].GetComponent<OnlyDisableAfterSeconds>().DelayDisable(duration);
            BulletTrailIndex++;
            // Wraps by the list's actual count. Once the pool is full, that count equals
            // BulletTrailPoolMax.
            if (BulletTrailIndex > BulletTrailPool.Count - 1)
                BulletTrailIndex = 0;
        }
    }
}
