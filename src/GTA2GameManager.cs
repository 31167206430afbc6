/*
 * Coordinates the on-foot player character with the vehicle it drives, and each frame polls input,
 * updates UI button visibility, checks the playable area and handles the escape key. Awake
 * publishes the static instance that every static accessor reads through, and Start caches
 * components from PlayerCharacter. Boarding runs OnEnterVehicle, then a per-category Enter…Only
 * method, then FinishEnterVehicle, which parents the character to the car and sets
 * PlayerInsideVehicle. Leaving runs ExitVehicle and then OnFinishExitCar, called directly or as an
 * animation callback, which restores the character and clears PlayerCar and PlayerCarVehicleFind.
 * Static events fire before and after each transition, and the IsCar, sideEntered and lastCam
 * fields carry state from one step to the next.
 */
using UnityEngine;
using System.Collections;
using EVP;
using System.Collections.Generic;
using UnityStandardAssets.Cameras;
using Cinemachine;

public class GTA2GameManager : MonoBehaviour
{
    // Colors
    public Color[] DriverMainColor = new Color[13];

    // Enums
    public enum DriverTypes
    {
        ANDROMEDA,
        BRITNEY,
        BRUTE,
        CLEIDE,
        DIOGO,
        JESSICA,
        LIAM,
        MALCOM,
        REGINA,
        REMY,
        SHAE,
        STEFANI,
        TRISTAN,
        DOUGLAS
    }

    /// <summary>
    /// Delegate type for OnGrenadeThrown, which DoThrowGrenade invokes after a grenade is spent.
    /// </summary>
    public delegate void GMAction();

    public CanvasController canvasController;

    // Public variables
    [HideInInspector]
    public AutoCam Cam;
    
    /// <summary>
    /// The traffic car being stolen; it is set and cleared again within one OnEnterVehicle call.
    /// </summary>
    private TrafficSystemCar DesiredVehicle;
    public GameObject PlayerCharacter;
    public AnimationActionsController PlayerAnimationActions;
    /// <summary>
    /// Cached from PlayerCharacter in Start and refreshed in ChangePlayerWhileInGame;
    /// SetPlayerActive, the jet pack methods and the exit code all act through it, so they need
    /// Start to have run.
    /// </summary>
    private ThirdPersonCharacter thirdPerson;
    public GameObject PlayerCar;
    /// <summary>
    /// Reads through the static instance, so it throws a NullReferenceException if accessed before
    /// Awake has assigned instance.
    /// </summary>
    public static Vector3 SpawnPosition
    {
        get
        {
            return instance.spawnTransform.position;
        }
    }

    public static Quaternion SpawnRotation
    {
        get
        {
            return instance.spawnTransform.rotation;
        }
    }

    [SerializeField]
    private Transform spawnTransform;

    /// <summary>
    /// FinishEnterVehicle sets this true. Exits clear it at different times: at once for non-car
    /// vehicles, but for cars only when StopRolling ends, so it stays true while the character is
    /// still rolling on the ground.
    /// </summary>
    public bool PlayerInsideVehicle;

    // Events
    public delegate void gameManagerVoidEvent();
    /// <summary>
    /// All delegates are null-checked before they are invoked. OnBeforeVehicleEnter fires before
    /// the character is deactivated, OnVehicleEnter at the end of FinishEnterVehicle,
    /// OnBeforeVehicleExit before the despawn timer is attached, and OnVehicleExit inside
    /// OnFinishExitCar.
    /// </summary>
    public static gameManagerVoidEvent OnVehicleEnter;
    public static gameManagerVoidEvent OnBeforeVehicleEnter;
    public static gameManagerVoidEvent OnVehicleExit;
    public static gameManagerVoidEvent OnBeforeVehicleExit;
    public static gameManagerVoidEvent OnPlayerDeath;

    // Main Camera
    public Transform MainCameraTransform;
    /// <summary>
    /// Resolved in Awake from MainCameraTransform; the far clip plane of this camera is what the
    /// quality presets change.
    /// </summary>
    [HideInInspector]
    public Camera cameraMain;

    // Physics
    public SphereCollider PhysicsTrigger;

    // Mission Post Card
    public GameObject postCard;

    /// <summary>
    /// The setter is private and has an empty body, so an assignment through the property is
    /// discarded and the serialized postCard field alone decides the value.
    /// </summary>
    public static GameObject PostCard
    {
        get { return instance.postCard; }
        private set { }
    }

    // Nearest Cars
    [HideInInspector]
    public GTA2NearestCar nearestCar;

    /// <summary>
    /// Mission music and ambience are kept apart: playing sets the ambience ceiling to 0, and
    /// stopping puts it back to 0.5.
    /// </summary>
    public void ManageMusicMission(bool play)
    {
        if (play) 
        {
            ambienceAudio.CurrentMaxVolume = 0;
            MusicMission.Play();
        }
        else
        {
            ambienceAudio.CurrentMaxVolume = 0.5f;
            MusicMission.Stop();
        }
    }

    // Jet Pack
    public GameObject JetPack;

    /// <summary>
    /// Assigned in Awake; if several managers exist, the one whose Awake runs last is used.
    /// </summary>
    public static GTA2GameManager instance;

    [HideInInspector]
    public VehicleFindScript PlayerCarVehicleFind;

    /// <summary>
    /// The door part that the open and close animations act on. EnterCarOnly sets it to the left or
    /// right door, and every car exit path in ExitVehicle resets it to the left door.
    /// </summary>
    public EVP.VehicleDamage.CarPart sideEntered;
    /// <summary>
    /// Passenger seat when boarding from the right, pilot seat when boarding from the left;
    /// SitInVehicle slides the character toward it.
    /// </summary>
    private Transform enterCarSeat;

    /// <summary>
    /// Captured once in Start and used as the base for the 4x camera pull-back on a moving exit and
    /// the 12x pull-back on the jet pack, then restored from here.
    /// </summary>
    [HideInInspector]
    public float tpViewDefaultDistance;

    // Vibration
    public bool VibrateIsEnabled;

    // Camera Shake
    public CameraShake cameraShake;

    // Effects
    public EffectsManager effectsM;

    // Quality
    public CalibrationManager calibrationManager;
    /// <summary>
    /// Set from the stored "Control" preference in Awake and written back by ChangeControl.
    /// </summary>
    public bool UsingAccelerometer;

    // Parachute
    public GameObject ParachutePrefab;
    /// <summary>
    /// Set true when the player leaves a non-car vehicle above a height of 250. DoOpenParachute
    /// only polls its input while this is true, and ExitJetPack clears it.
    /// </summary>
    public bool AbleToParachute;

    // Weapons
    public UIWeaponDisplay uiWeaponDisplay;

    // Grenade
    public static GMAction OnGrenadeThrown;

    // VehiclePrefab
    public GameObject GenericDriver;

    // Minimap
    public Transform GPSMinimapPoint;
    public MinimapManager minimapManager;

    // Pedestrian Manager
    public PedestrianManager pedestrianManager;

    // Props Manager
    private PropsSpawner propsSpawner;

    // playerHealth
    private HealthHandler playerHealth;

    // Cinematics
    public GameObject Cinematics;

    // MUSIC MISSION
    public AudioSource MusicMission;
    /// <summary>
    /// Its CurrentMaxVolume is set per context: 0.75 in cars and on foot after an exit, 0.2 in
    /// boats, 0.15 in aircraft, 0 or 0.5 around mission music.
    /// </summary>
    public AmbienceAudioManager ambienceAudio;

    // Players
    public GameObject Player1;
    public GameObject Player2;
    /// <summary>
    /// Recomputed from Player2.activeSelf before each swap in ChangePlayerWhileInGame, so the swap
    /// follows which object is active, not this stored flag.
    /// </summary>
    public bool UsingPlayer2;
    public Transform SafeHousePlayerPos;

    /// <summary>
    /// The view mode saved at boarding and restored by ExitVehicle and StopRolling. Per the check
    /// below, mode 6 is saved as 1 instead.
    /// </summary>
    private int lastCam;

    // Waits
    private WaitForSeconds wait0dot1 = new WaitForSeconds(0.1f);
    /// <summary>
    /// The waits are created once and reused by the coroutines, so a yield does not allocate a new
    /// object each time.
    /// </summary>
    private WaitForSeconds wait05 = new WaitForSeconds(0.5f);
    private WaitForSeconds wait1 = new WaitForSeconds(1f);

    /// <summary>
    /// instance is assigned first so that other objects' Start methods can use the static
    /// accessors. The PedestrianManager is looked up only when none was assigned in the inspector.
    /// </summary>
    private void Awake()
    {
        instance = this;

        if (pedestrianManager == null)
        {
            pedestrianManager = FindObjectOfType<PedestrianManager>();
        }

        Cam = FindObjectOfType<AutoCam>();
        cameraMain = MainCameraTransform.GetComponent<Camera>();

        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run keeps the inspector
        // value. This branch only ever turns the accelerometer on.
        if (PlayerPrefs.GetInt("Control") == 1)
        {
            UsingAccelerometer = true;
        }

        // The props spawner gets the far clip plane as it is during Awake, before Start calls
        // AdjustCameraFarByQuality, so later far-plane changes are not passed to it here.
        propsSpawner = new PropsSpawner(MainCameraTransform.position, cameraMain.farClipPlane);
    }

    /// <summary>
    /// Start reads the default camera distance before any mode change can alter it, then caches the
    /// character's components and sends health and armour to the bar as current/max fractions. For
    /// example, 50 of 100 health gives 0.5.
    /// </summary>
    private void Start()
    {        
        tpViewDefaultDistance = ThirdPersonView.Distance;

        nearestCar = PlayerCharacter.GetComponentInChildren<GTA2NearestCar>();

        thirdPerson = PlayerCharacter.GetComponent<ThirdPersonCharacter>();
        PlayerAnimationActions = PlayerCharacter.GetComponent<AnimationActionsController>();

        AdjustCameraFarByQuality(false);

        playerHealth = PlayerCharacter.GetComponent<HealthHandler>();
        PlayerHealthBar.UpdateHealth(playerHealth.currentHealth / playerHealth.maxHealth, playerHealth.currentArmor / playerHealth.maxArmor);

        // A missing "CinematicsDone" key reads as 0, so the cinematics play unless a 1 has been
        // stored.
        if (PlayerPrefs.GetInt("CinematicsDone") != 1)
        {
            Cinematics.SetActive(true);
        }
    }

    public void ChangeCusorState(bool Locked)
    {
    }

    /// <summary>
    /// The coroutine yields one frame and then the cached 0.1 s wait, so
    /// InputController.LockAllAxis is cleared about 0.1 s plus a frame after this call.
    /// </summary>
    public void UnlockAxisDelayed()
    {
        StartCoroutine(UnlockAxisIenumerator());
    }

    private IEnumerator UnlockAxisIenumerator()
    {
        yield return null;
        yield return wait0dot1;

        InputController.LockAllAxis = false;
    }

    /// <summary>
    /// Only a slider value of exactly 1 selects the accelerometer; any other value, including one
    /// partway along, selects the other control. The choice is saved to the "Control" preference.
    /// </summary>
    public void ChangeControl()
    {
        if (canvasController.AcelerometerSlider.value == 1f)
        {
            UsingAccelerometer = true;
        }
        else
        {
            UsingAccelerometer = false;
        }

        PlayerPrefs.SetInt("Control", UsingAccelerometer ? 1 : 0);
    }

    /// <summary>
    /// Both multipliers stay at 1 in this code; they scale every far-plane and fog preset below and
    /// in EnterAirplaneOnly.
    /// </summary>
    private float FarMultiplier = 1f;
    private float FogStartMultiplier = 1f;
    /// <summary>
    /// Applies on-foot or ground-vehicle draw distance by quality band: levels 0–1 give far plane
    /// 100 and fog 60–100, levels 2–3 give 175 and 130–175, levels 4–6 give 250 and 175–250. Level
    /// 7 or higher matches no branch and leaves everything unchanged. Bigcar widens the physics
    /// trigger and moves its centre 15 units ahead. For example, level 3 with Bigcar gives radius
    /// 10 at (0,-1,15).
    /// </summary>
    public void AdjustCameraFarByQuality(bool Bigcar = false)
    {
        if (QualitySettings.GetQualityLevel() < 2)
        {
            cameraMain.farClipPlane = 100 * FarMultiplier;
            RenderSettings.fogStartDistance = 60 * FogStartMultiplier;
            RenderSettings.fogEndDistance = 100 * FarMultiplier;

            if (Bigcar)
            {
                PhysicsTrigger.radius = 8;
                PhysicsTrigger.center = new Vector3(0, -1, 15);
                
            }
            else
            {
                PhysicsTrigger.radius = 3;
                PhysicsTrigger.center = new Vector3(0, -1, 2);
                
            }
        }
        else if (QualitySettings.GetQualityLevel() < 4)
        {
            cameraMain.farClipPlane = 175 * FarMultiplier;
            RenderSettings.fogStartDistance = 130 * FogStartMultiplier;
            RenderSettings.fogEndDistance = 175 * FarMultiplier;

            if (Bigcar)
            {
                PhysicsTrigger.radius = 10;
                PhysicsTrigger.center = new Vector3(0, -1, 15);
                
            }
            else
            {
                PhysicsTrigger.radius = 3;
                PhysicsTrigger.center = new Vector3(0, -1, 2);
                
            }
        }
        else if (QualitySettings.GetQualityLevel() < 7)
        {
            cameraMain.farClipPlane = 250 * FarMultiplier;
            RenderSettings.fogStartDistance = 175 * FogStartMultiplier;
            RenderSettings.fogEndDistance = 250 * FarMultiplier;

            if (Bigcar)
            {
                PhysicsTrigger.radius = 12;
                PhysicsTrigger.center = new Vector3(0, -1, 15);
                
            }
            else
            {
                PhysicsTrigger.radius = 3;
                PhysicsTrigger.center = new Vector3(0, -1, 2);
            }
        }
    }

    /// <summary>
    /// Changes the player while in game.
    /// </summary>
    public void ChangePlayerWhileInGame()
    {
        // PlayerCar is copied to a local before OnFinishExitCar runs, because that call nulls
        // PlayerCar. The copy is then what gets destroyed.
        if (PlayerInsideVehicle)
        {
            GameObject car = PlayerCar;

            OnFinishExitCar();

            PlayerInsideVehicle = false;
            Destroy(car);

            canvasController.scaleUI.StartScale(false);
        }

        canvasController.fadeInOut.EnableFade(true, false, true, 20, 0.5f);

        // Swaps to whichever of Player1 and Player2 is not the active one, then places the new
        // character at the safe house.
        UsingPlayer2 = Player2.activeSelf;

        if (!UsingPlayer2)
        {
            PlayerCharacter.SetActive(false);
            PlayerCharacter = Player2;
            PlayerCharacter.SetActive(true);
            UsingPlayer2 = true;
        }
        else
        {
            PlayerCharacter.SetActive(false);
            PlayerCharacter = Player1;
            PlayerCharacter.SetActive(true);
            UsingPlayer2 = false;
        }

        PlayerCharacter.transform.position = SafeHousePlayerPos.position;
        PlayerCharacter.transform.rotation = SafeHousePlayerPos.rotation;

        // Every cached per-character reference is refreshed here because each was bound to the
        // character just deactivated. A stale one would make SetPlayerActive and the exit code act
        // on the hidden character.
        playerHealth = PlayerCharacter.GetComponent<HealthHandler>();

        ThirdPersonPlayerController.Player = PlayerCharacter;

        nearestCar = PlayerCharacter.GetComponentInChildren<GTA2NearestCar>();
        thirdPerson = PlayerCharacter.GetComponent<ThirdPersonCharacter>();
        PlayerAnimationActions = PlayerCharacter.GetComponent<AnimationActionsController>();

        PlayerAnimationActions.Inicializar();
        PlayerAnimationActions.StopAction();

        thirdPerson.Initialize();

        ThirdPersonWeaponsController.RightHand = ThirdPersonPlayerController.ThirdPersonAnimator.GetBoneTransform(HumanBodyBones.RightHand);

        // Both lists hold colliders and cars gathered around the previous character, so they are
        // emptied before the new one starts collecting.
        AutoAimHandler.CollidersQuery.Clear();
        nearestCar.NearestCars.Clear();

        PlayerCharacter.GetComponent<HealthHandler>().Renew();

        PlayerHealthBar.UpdateHealth(
            PlayerCharacter.GetComponent<HealthHandler>().maxHealth,
            PlayerCharacter.GetComponent<HealthHandler>().maxArmor);


        // Re-enables physics, collision and user control on the incoming character before the view
        // switches to third person.
        SetPlayerActive(true);

        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.ThirdPersonView);
    }

    /// <summary>
    /// Boarding runs in this order: calibrate, find the nearest car within 15 units, require it
    /// upright on ground, then get a drivable object. A traffic car is swapped for a playable
    /// prefab loaded from "PlayableVehicles/" plus its CarName, at the same pose and with the same
    /// colour and ID. A car that already has a live VehicleFindScript is reused as it is. Anything
    /// else aborts, and the character is left untouched.
    /// </summary>
    public void OnEnterVehicle()
    {
        calibrationManager.Calibrate();

        if (nearestCar.NearestCars.Count > 0)
        {
            Transform nearestCarTransform;

            // Returns null when no tracked car lies within 15 units, which aborts boarding.
            nearestCarTransform = GetClosestObj(nearestCar.NearestCars, ThirdPersonPlayerController.PlayerTransform);

            if (nearestCarTransform == null)
            {
                return;
            }

            // Cars on their side, on their roof or off the ground cannot be entered.
            if(!CheckCarDirection(nearestCarTransform.transform))
            {
                return;
            }

            DesiredVehicle = nearestCarTransform.GetComponent<TrafficSystemCar>();

            if (DesiredVehicle != null)
            {
                // The Player Cant Enter into Non-Stealable and No Parked vehicles
                if(!DesiredVehicle.Stealable && !DesiredVehicle.Parked)
                {
                    return;
                }

                PlayerCar = Instantiate(Resources.Load<GameObject>("PlayableVehicles/" + DesiredVehicle.CarName), DesiredVehicle.transform.position, DesiredVehicle.transform.rotation);

                PlayerCar.GetComponent<EVP.VehicleDamage>().RendererMaterial.SetColor("_Color", DesiredVehicle.colorPresets.SelectedColor);
                PlayerCar.GetComponent<VehicleID>().ID = DesiredVehicle.GetComponent<VehicleID>().ID;

                // For a moving traffic car, the door nearer by Chebyshev distance tells
                // OnCarStealed which side the player is on. A tie counts as the right side. For
                // example, left 2 and right 3 sets PlayerCloserToLeft.
                if (!DesiredVehicle.Parked)
                {
                    float DistToLeftDoorPos = MathfUtils.ChebyshevDistance(DesiredVehicle.LeftDoorPos.position, ThirdPersonPlayerController.PlayerTransform.position);
                    float DistToRightDoorPos = MathfUtils.ChebyshevDistance(DesiredVehicle.RightDoorPos.position, ThirdPersonPlayerController.PlayerTransform.position);

                    bool PlayerCloserToLeft = false;

                    if (DistToLeftDoorPos < DistToRightDoorPos)
                    {
                        PlayerCloserToLeft = true;
                    }

                    DesiredVehicle.OnCarStealed(PlayerCloserToLeft);
                }
                else
                {
                    // A parked car's playable copy is tagged with the path waypoint where the
                    // traffic car spawned.
                    PlayerCar.AddComponent<CheckCarParked>().Initialize(PathFinder.path[DesiredVehicle.SpawnedWayPointIndex].position,DesiredVehicle.SpawnedWayPointIndex);                    
                }

                // The traffic car is deactivated only after its colour, ID and steal state have
                // gone to the playable copy.
                DesiredVehicle.Desativar();
                DesiredVehicle = null;
            }
            else if ((nearestCarTransform.GetComponent<VehicleFindScript>() != null) && 
                     (!nearestCarTransform.GetComponent<VehicleFindScript>().isDestroyed))
            {
                PlayerCar = nearestCarTransform.gameObject;
                DesiredVehicle = null;
            }
            else
            {
                // Destroyed vehicles and objects with neither component end boarding here, before
                // any state is changed.
                return;
            }
            
            // Necessary to cancel the timer when the player return to a deactivated car
            if (PlayerCar.GetComponent<DestroyVehicleAndCheckPlayerInside>() != null)
            {
                Destroy(PlayerCar.GetComponent<DestroyVehicleAndCheckPlayerInside>());
            }

            canvasController.LastCarSpawned = PlayerCar;

            PlayerCarVehicleFind = PlayerCar.GetComponent<VehicleFindScript>();

            // The body is kinematic while the boarding sequence moves the character;
            // FinishEnterVehicle makes it dynamic again.
            PlayerCarVehicleFind.ThisBody.isKinematic = true;
            PlayerCarVehicleFind.PlayerInsideThisVehicle = true;

            // The current view mode is saved before the Enter…Only methods switch to vehicle view,
            // so that the exit can return to it.
            lastCam = ViewModeManager.ActiveMode;

            if (lastCam == 6) // Desconsider Aiming on Top Down
            {
                lastCam = 1;
            }

            AutoAimHandler.ReleaseTarget(false);

            CoverHUDDisplay.Hide();
                        
            if (OnBeforeVehicleEnter != null)
            {
                OnBeforeVehicleEnter();
            }

            // Makes the character kinematic, a trigger and free of user control, so it can be
            // moved into the seat without colliding with the car.
            SetPlayerActive(false);

            // Boat and BigCar run FinishEnterVehicle synchronously inside their Enter call, so the
            // AdjustCameraFarByQuality call that follows sets the physics trigger last. Aircraft
            // set their own far plane and trigger inside EnterAirplaneOnly.
            switch (PlayerCarVehicleFind.vehicleCategory)
            {
                case VehicleCategory.Car:
                    EnterCarOnly();

                    AdjustCameraFarByQuality(false);

                    break;
                case VehicleCategory.Boat:
                    EnterBoatOnly();

                    AdjustCameraFarByQuality(false);

                    break;
                case VehicleCategory.Airplane:
                    EnterAirplaneOnly();
                    break;
                case VehicleCategory.Helicopter:
                    EnterAirplaneOnly();
                    break;
                case VehicleCategory.BigCar:
                    EnterBigCarOnly();

                    AdjustCameraFarByQuality(true);

                    break;
            }

            // Scales the UI one way at the start of boarding; DelayUnlockButtons scales it back
            // 0.5 s after FinishEnterVehicle.
            canvasController.scaleUI.StartScale(true);
        }
    }

    /// <summary>
    /// Tests whether a vehicle stands upright on drivable ground or water by casting 2 units down
    /// the car's own down axis, starting one unit above its origin.
    /// </summary>
    private bool CheckCarDirection(Transform car)
    {
        RaycastHit hit;

        Ray ray = new Ray() { direction = -car.transform.up, origin = car.transform.position + car.transform.up };

        if(UnityEngine.Physics.Raycast(ray, out hit, 2f, (int)LayerMasks.VehicleGroundAndWater))
        {
            // Both dot products must pass. Above 0.9 means the ground normal is within about 25.8°
            // of the car's up axis. Above 0.1 means the surface is not close to a vertical wall. A
            // car on its roof casts upward, usually hits nothing, and returns false.
            return Vector3.Dot(hit.normal, car.transform.up) > 0.9f && Vector3.Dot(hit.normal, Vector3.up) > 0.1f;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// A boat has no boarding animation, so FinishEnterVehicle runs at once and the view then
    /// switches to the vehicle camera.
    /// </summary>
    private void EnterBoatOnly()
    {
        ambienceAudio.CurrentMaxVolume = 0.2f;
        FinishEnterVehicle();
        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.VehicleView);
    }

    private void EnterAirplaneOnly()
    {
        ambienceAudio.CurrentMaxVolume = 0.15f;
        // Aircraft get longer draw distances by quality band: levels 0–1 give 200 with fog
        // 150–200, levels 2–3 give 300 with fog 235–300, levels 4–6 give 500 with fog 375–500.
        // FinishEnterVehicle leaves the far plane and fog alone.
        GetClosestPeopleWaypoints.MaxDist = 500f;

        // The flight kit flies the aircraft that woke last, which may be a store preview: the one
        // boarded is made the kit's aircraft again.
        TGAircraft.aircraft = PlayerCar.GetComponent<TGAircraft>();
        TGAircraft.aircraftTransform = PlayerCar.transform;
        TGAircraftFacade.aircraftTransform = PlayerCar.transform;
        TGAircraftFacade.aircraftRigidBody = PlayerCarVehicleFind.ThisBody;

        if (QualitySettings.GetQualityLevel() < 2)
        {
            cameraMain.farClipPlane = 200 * FarMultiplier;
            RenderSettings.fogStartDistance = 150 * FogStartMultiplier;
            RenderSettings.fogEndDistance = 200 * FarMultiplier;

            PhysicsTrigger.radius = 25;
            PhysicsTrigger.center = new Vector3(0, -3, 30);
        }
        else if (QualitySettings.GetQualityLevel() < 4)
        {
            cameraMain.farClipPlane = 300 * FarMultiplier;
            RenderSettings.fogStartDistance = 235 * FogStartMultiplier;
            RenderSettings.fogEndDistance = 300 * FarMultiplier;

            PhysicsTrigger.radius = 30;
            PhysicsTrigger.center = new Vector3(0, -3, 30);
        }
        else if (QualitySettings.GetQualityLevel() < 7)
        {
            cameraMain.farClipPlane = 500 * FarMultiplier;
            RenderSettings.fogStartDistance = 375 * FogStartMultiplier;
            RenderSettings.fogEndDistance = 500 * FarMultiplier;

            PhysicsTrigger.radius = 30;
            PhysicsTrigger.center = new Vector3(0, -3, 30);
        }

        FinishEnterVehicle();

        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.VehicleView);
    }

    /// <summary>
    /// Sets the in-vehicle physics trigger, centred 4 units below and about 10 ahead, with a radius
    /// growing by quality band (7, 10, 12). It also resets the people-waypoint search range to 250.
    /// </summary>
    private void AdjustEspecsToVehicle()
    {
        GetClosestPeopleWaypoints.MaxDist = 250f;

        if (QualitySettings.GetQualityLevel() < 2)
        {            
            PhysicsTrigger.radius = 7;
            PhysicsTrigger.center = new Vector3(0, -4, 9.5f);
        }
        else if (QualitySettings.GetQualityLevel() < 4)
        {            
            PhysicsTrigger.radius = 10;
            PhysicsTrigger.center = new Vector3(0, -4, 10);
        }
        else if (QualitySettings.GetQualityLevel() < 7)
        {            
            PhysicsTrigger.radius = 12;
            PhysicsTrigger.center = new Vector3(0, -4, 10);
        }
    }

    private void EnterCarOnly()
    {
        ambienceAudio.CurrentMaxVolume = 0.75f;
        PlayerCar.GetComponent<VehicleStandardInput>().enabled = true;

        Vector3 targetpos;
        // The sign of the vertical cross product tells which side of the car the character stands
        // on. With the car at the origin facing +z and the player at x=+2, the direction is
        // (-1,0,0), the cross y is -1, and the right door is used. Mathf.Sign returns 1 for zero,
        // so a player exactly ahead or behind boards on the left.
        Vector3 deltaDir = (PlayerCar.transform.position - ThirdPersonPlayerController.PlayerTransform.position).normalized;
        float sideSign = Mathf.Sign(Vector3.Cross(PlayerCar.transform.forward, deltaDir).y);

        Transform door;

        if (sideSign < 0)
        {
            door = PlayerCarVehicleFind.vehicleDamage.RightDoorPosition;
            sideEntered = VehicleDamage.CarPart.RightDoor;

            // The stand point is one unit out from the door along the door's right axis, mirrored
            // per side, and 1.2 units below it. Its height is then replaced by the character's own
            // so that only the horizontal position changes.
            targetpos = door.position - (door.right * 1f) - (door.up * 1.2f);
            enterCarSeat = PlayerCar.GetComponent<VehicleDamage>().PassengerPosition;

            EnterCarView.side = EnterCarView.Side.Right;
        }
        else
        {
            door = PlayerCarVehicleFind.vehicleDamage.LeftDoorPosition;
            sideEntered = VehicleDamage.CarPart.LeftDoor;

            targetpos = door.position + (door.right * 1f) - (door.up * 1.2f);
            enterCarSeat = PlayerCar.GetComponent<VehicleDamage>().PilotPosition;

            EnterCarView.side = EnterCarView.Side.Left;
        }

        targetpos.y = PlayerCharacter.transform.position.y;

        PlayerCharacter.transform.position = targetpos;
        // Multiplying the car's right axis by sideSign turns the character to face the car from
        // whichever side it stands on.
        PlayerCharacter.transform.rotation = Quaternion.LookRotation(PlayerCar.transform.right * sideSign);

        thirdPerson.GetComponent<SmoothTranslation>().MoveTo(targetpos + (PlayerCharacter.transform.forward * 0.3f), 0.2f);

        // The boarding animation calls SitInVehicle and FinishEnterVehicle as its callbacks; the
        // animator's CarDoorSign receives the same side sign, either -1 or 1.
        PlayerAnimationActions.StartAction(AnimationActionsController.Actions.EnterCar, 0.17f, SitInVehicle, FinishEnterVehicle, true);
        PlayerCharacter.GetComponent<Animator>().SetFloat("CarDoorSign", sideSign);
    }

    /// <summary>
    /// Big cars have no boarding animation: the view changes and FinishEnterVehicle runs at once. A
    /// taxi also shows the vehicle fire button.
    /// </summary>
    private void EnterBigCarOnly()
    {
        ambienceAudio.CurrentMaxVolume = 0.75f;
        PlayerCar.GetComponent<VehicleStandardInput>().enabled = true;

        if (PlayerCar.GetComponent<VehicleID>().Type == VehicleID.VehicleType.Taxi)
        {
            ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.VehicleView);

            CanvasController.ToggleVehicleFireButton(true);

            FinishEnterVehicle();
        }
        else
        {
            ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.VehicleView);

            FinishEnterVehicle();
        }
    }

    /// <summary>
    /// Opens the entered door, schedules its closing 2.7 s later and slides the character toward
    /// enterCarSeat. The two door calls differ only in their bool argument: false here and in
    /// OpenDoor, true in CloseDoor.
    /// </summary>
    private void SitInVehicle()
    {
        if(PlayerCarVehicleFind != null)
            PlayerCarVehicleFind.vehicleDamage.GetPart(sideEntered).AnimationPlay(0.4f, false);

        StartCoroutine(CloseDoor(new WaitForSeconds(2.7f)));

        thirdPerson.smoothTr.MoveTo(enterCarSeat.transform.position, 1.5F, 0.8f);
    }

    private IEnumerator CloseDoor(WaitForSeconds wait)
    {
        yield return wait;

        if (PlayerCarVehicleFind != null)
            PlayerCarVehicleFind.vehicleDamage.GetPart(sideEntered).AnimationPlay(0.4f, true);

        // Switches to vehicle view only if boarding has not yet reached FinishEnterVehicle by the
        // time the door closes.
        if (!PlayerInsideVehicle)
        {
            ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.VehicleView);
        }
    }

    private IEnumerator OpenDoor(WaitForSeconds wait)
    {
        yield return wait;

        if (PlayerCarVehicleFind != null)
            PlayerCarVehicleFind.vehicleDamage.GetPart(sideEntered).AnimationPlay(0.4f, false);
    }

    /// <summary>
    /// Completes boarding for every category: parents the character to the car, makes the body
    /// dynamic with drag 0.3, starts the driving idle, sets PlayerInsideVehicle, then seats the
    /// character and shows the matching HUD.
    /// </summary>
    private void FinishEnterVehicle()
    {
        Vector3 seatOffset = new Vector3(-0.0144209f, 0.1401284f, 0.001811f);
        PlayerCharacter.transform.parent = PlayerCar.transform;

        PlayerCarVehicleFind.ThisBody.isKinematic = false;
        PlayerCarVehicleFind.ThisBody.drag = 0.3f;

        PlayerAnimationActions.StartAction(AnimationActionsController.Actions.DrivingIdle, false);


        PlayerInsideVehicle = true;


        switch (PlayerCarVehicleFind.vehicleCategory)
        {
            case VehicleCategory.Airplane:

                PlayerCharacter.transform.position = PlayerCarVehicleFind.pilot.position;
                PlayerCharacter.transform.rotation = PlayerCarVehicleFind.pilot.rotation;

                canvasController.OnEnterAircraft();

                break;
            case VehicleCategory.Car:

                PlayerCharacter.transform.position = PlayerCarVehicleFind.vehicleDamage.PilotPosition.position + seatOffset;
                // Cars use the damage component's pilot seat plus a fixed small offset, turned
                // -90° about the seat's own up axis. The other categories copy their pilot
                // transform exactly.
                PlayerCharacter.transform.rotation = PlayerCarVehicleFind.vehicleDamage.PilotPosition.rotation * Quaternion.AngleAxis(-90f, Vector3.up);

                canvasController.OnEnterCar();

                break;
            case VehicleCategory.Boat:

                PlayerCharacter.transform.position = PlayerCarVehicleFind.pilot.position;
                PlayerCharacter.transform.rotation = PlayerCarVehicleFind.pilot.rotation;

                canvasController.OnEnterCar();

                break;
            case VehicleCategory.Helicopter:

                PlayerCharacter.transform.position = PlayerCarVehicleFind.pilot.position;
                PlayerCharacter.transform.rotation = PlayerCarVehicleFind.pilot.rotation;

                canvasController.OnEnterAircraft();

                break;
            case VehicleCategory.BigCar:

                PlayerCharacter.transform.position = PlayerCarVehicleFind.pilot.position;
                PlayerCharacter.transform.rotation = PlayerCarVehicleFind.pilot.rotation;

                canvasController.OnEnterCar();

                break;
        }

        if (OnVehicleEnter != null)
        {
            OnVehicleEnter();
        }

        // Runs after OnVehicleEnter, so subscribers see the trigger and waypoint range as they
        // were before this change.
        AdjustEspecsToVehicle();

        StartCoroutine(DelayUnlockButtons());
    }

    /// <summary>
    /// Waits 0.5 s after boarding completes before scaling the UI back.
    /// </summary>
    IEnumerator DelayUnlockButtons()
    {
        yield return wait05;

        canvasController.scaleUI.StartScale(false);
    }

    /// <summary>
    /// A vehicle moving slower than 15 in absolute speed is left with its door animation, or by
    /// hopping out for big or overturned cars. A faster one throws the character out with the car's
    /// momentum. Speed comes from VehicleController for cars and big cars and from the aircraft's
    /// forward speed for planes and helicopters; boats keep 0. IsCar is set here and is read later
    /// by OnFinishExitCar.
    /// </summary>
    public void ExitVehicle()
    {
        GetClosestPeopleWaypoints.MaxDist = 250f;

        // Necessary to cancel the timer when the player is already outta the car
        if (PlayerCar.GetComponent<DestroyVehicleAndCheckPlayerInside>() != null)
        {
            Destroy(PlayerCar.GetComponent<DestroyVehicleAndCheckPlayerInside>());
        }

        if (OnBeforeVehicleExit != null)
        {
            OnBeforeVehicleExit();
        }

        // A fresh despawn timer is attached after the old one is destroyed and the before-exit
        // event has fired. Per the comment above, OnEnterVehicle removes it again if the player
        // returns to this car.
        PlayerCar.AddComponent<DestroyVehicleAndCheckPlayerInside>();

        AdjustCameraFarByQuality(false);

        CanvasController.ToggleVehicleFireButton(false);

        canvasController.scaleUI.StartScale(true);

        float speed = 0f;

        switch (PlayerCarVehicleFind.vehicleCategory)
        {
            case VehicleCategory.Car:
                speed = PlayerCar.GetComponent<VehicleController>().speed;
                IsCar = true;
                break;
            case VehicleCategory.Boat:
                IsCar = false;
                break;
            case VehicleCategory.Airplane:
                InputController.SetAxis(InputAxis.Throttle, 0, false);
                canvasController.ThrottleSlider.value = 0f;
                IsCar = false;
                speed = TGAircraft.aircraft.ForwardSpeed;
                break;
            case VehicleCategory.Helicopter:
                InputController.SetAxis(InputAxis.Throttle, 0, false);
                canvasController.ThrottleSlider.value = 0f;
                IsCar = false;
                speed = TGAircraft.aircraft.ForwardSpeed;
                break;
            case VehicleCategory.BigCar:
                speed = PlayerCar.GetComponent<VehicleController>().speed;
                IsCar = true;
                break;
        }

        ThirdPersonPlayerController.UserControl.GrowLegs();

        // Checked before the character moves. Overturned cars skip the door animation and use the
        // hop-out path.
        bool isNormalDir = CheckCarDirection(PlayerCar.transform);

        if (Mathf.Abs(speed) < 15f)
        {
            PlayerCar.GetComponent<Rigidbody>().isKinematic = true;

            Vector3 deltaDir = (PlayerCar.transform.position - ThirdPersonPlayerController.PlayerTransform.position);
            float sideSign = Vector3.Cross(PlayerCar.transform.forward, deltaDir).y;

            // The raw, unnormalised cross product is used here; only its sign matters to
            // LookRotation, which turns the character's back to the car.
            PlayerCharacter.transform.rotation = Quaternion.LookRotation(PlayerCar.transform.right * sideSign);

            if (IsCar)
            {
                sideEntered = VehicleDamage.CarPart.LeftDoor;

                // Big cars and overturned cars drop the character 2.5 units higher, facing the
                // camera's horizontal forward, with no door animation.
                if (PlayerCarVehicleFind.vehicleCategory == VehicleCategory.BigCar || !isNormalDir)
                {
                    Vector3 forward = Vector3.ProjectOnPlane(ViewModeManager.MainCameraTransform.forward, Vector3.up);

                    PlayerCharacter.transform.rotation = Quaternion.LookRotation(forward);

                    PlayerCharacter.transform.position = PlayerCharacter.transform.position + (Vector3.up * 2.5f);
                }
                else
                {
                    StartCoroutine(OpenDoor(new WaitForSeconds(0.6f)));

                    // Slides 1.3 units back and 0.8 to the character's right over the exit, with
                    // the door opening at 0.6 s and closing at 2.15 s.
                    thirdPerson.GetComponent<SmoothTranslation>().MoveTo(PlayerCharacter.transform.position -
                        (PlayerCharacter.transform.forward * 1.3f + -PlayerCharacter.transform.right * 0.8f), 2f, 0.5f);

                    StartCoroutine(CloseDoor(new WaitForSeconds(2.15f)));
                }
            }
            else
            {
                // Boats and aircraft drop the character 3 units to its local left and mark the
                // player out of the vehicle at once.
                PlayerCharacter.transform.SetParent(null);
                PlayerCharacter.transform.Translate(-3, 0, 0, Space.Self);
                PlayerInsideVehicle = false;
            }

            // Boats are not excluded by this test, so an upright boat plays the exit animation
            // too. Overturned vehicles, big cars and aircraft finish the exit immediately instead.
            if (PlayerCarVehicleFind.vehicleCategory != VehicleCategory.BigCar &&
                PlayerCarVehicleFind.vehicleCategory != VehicleCategory.Helicopter &&
                PlayerCarVehicleFind.vehicleCategory != VehicleCategory.Airplane &&
                isNormalDir)
            {
                PlayerAnimationActions.StartAction(AnimationActionsController.Actions.ExitCar, OnFinishExitCar, true);
            }
            else
            {
                PlayerAnimationActions.StopAction();
                OnFinishExitCar();
            }

            ViewModeManager.ChangeMode(lastCam);

        }
        else
        {
            // The exit-in-motion path only animates cars; other fast vehicles simply finish the
            // exit.
            if (IsCar)
            {
                thirdPerson.m_Capsule.isTrigger = false;

                sideEntered = VehicleDamage.CarPart.LeftDoor;
                PlayerCarVehicleFind.vehicleDamage.GetPart(sideEntered).AnimationPlay(0.4f, false);

                // A velocity change of twice the car's velocity plus one unit to the character's
                // left. At a car velocity of (0,0,10) the character gets (0,0,20) plus the
                // sideways unit.
                PlayerCharacter.GetComponent<Rigidbody>().AddForce(-PlayerCharacter.transform.right + PlayerCar.GetComponent<Rigidbody>().velocity * 2f, ForceMode.VelocityChange);
                // When reversing, the speed is negative, so CarDoorSign becomes -1.
                PlayerCharacter.GetComponent<Animator>().SetFloat("CarDoorSign", Mathf.Sign(speed));
                PlayerAnimationActions.StartAction(AnimationActionsController.Actions.ExitCarInMove, OnFinishExitCar, false);
                // Pulls the camera out to four times the default distance; StopRolling restores
                // it.
                ThirdPersonView.Distance = 4 * tpViewDefaultDistance;
                StartCoroutine(CloseDoor(new WaitForSeconds(0.41f)));
            }
            else
            {
                OnFinishExitCar();
                PlayerInsideVehicle = false;
            }

            PlayerCharacter.transform.SetParent(null);

            ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.ThirdPersonView);
            thirdPerson.m_Rigidbody.isKinematic = false;
            thirdPerson.m_Rigidbody.drag = 1;

            thirdPerson.m_Capsule.enabled = true;
        }
    }

    /// <summary>
    /// Holds the category of the last ExitVehicle. ChangePlayerWhileInGame and KillPlayer call
    /// OnFinishExitCar without ExitVehicle, so they reuse the previous value, which is false before
    /// any exit.
    /// </summary>
    private bool IsCar;

    /// <summary>
    /// Hands control back to the on-foot character and raises OnVehicleExit. Cars then keep
    /// PlayerInsideVehicle true until StopRolling ends. Non-car exits arm the parachute if the
    /// character is above 250 and scale the UI now.
    /// </summary>
    public void OnFinishExitCar()
    {
        ambienceAudio.CurrentMaxVolume = 0.75f;

        SetPlayerActive(true);

        if (OnVehicleExit != null)
        {
            OnVehicleExit();
        }

        if (IsCar)
        {
            StartCoroutine(StopRolling());

            if(PlayerCarVehicleFind != null)
                PlayerCarVehicleFind.enabled = false;
        }
        else
        {
            if (thirdPerson.transform.position.y > 250f)
            {
                AbleToParachute = true;
                canvasController.ParachuteBtn.enabled = true;
            }

            canvasController.scaleUI.StartScale(false);
        }

        // The vehicle is released from the player only if a VehicleFindScript is still held;
        // PlayerCar is nulled in the same block.
        if (PlayerCarVehicleFind != null)
        {
            PlayerCarVehicleFind.PlayerInsideThisVehicle = false;
            PlayerCarVehicleFind.ThisBody.isKinematic = false;
            PlayerCarVehicleFind = null;
            PlayerCar = null;
        }

        PlayerCharacter.transform.parent = null;

        canvasController.OnExitVehicle();
    }

    /// <summary>
    /// Ends a car exit once the character has nearly stopped, with a squared speed below 1, that is
    /// below 1 unit per second. After 1000 frames it ends anyway, about 16.7 s at 60 fps. Both
    /// endings restore the camera distance and view mode, clear PlayerInsideVehicle and scale the
    /// UI.
    /// </summary>
    private IEnumerator StopRolling()
    {
        int iteractions = 0;

        PlayerCharacter.GetComponent<Animator>().SetFloat("RunForward", 2f);

        yield return null;

        while (true)
        {
            if (PlayerCharacter.GetComponent<Rigidbody>().velocity.sqrMagnitude < 1f)
            {
                PlayerCharacter.GetComponent<Animator>().SetFloat("RunForward", 0f);
                PlayerAnimationActions.StopAction();
                ThirdPersonView.Distance = tpViewDefaultDistance;

                ViewModeManager.ChangeMode(lastCam);

                PlayerInsideVehicle = false;

                canvasController.scaleUI.StartScale(false);

                break;
            }

            iteractions++;

            if (iteractions >= 1000)
            {
                PlayerCharacter.GetComponent<Animator>().SetFloat("RunForward", 0f);
                PlayerAnimationActions.StopAction();
                ThirdPersonView.Distance = tpViewDefaultDistance;

                ViewModeManager.ChangeMode(lastCam);

                PlayerInsideVehicle = false;

                canvasController.scaleUI.StartScale(false);
                break;
            }

            yield return null;
        }
    }

    // PARACHUTE METHODS
    public bool UsingParachute = false;
    /// <summary>
    /// The prefab is instantiated at its own stored position and rotation, and the parachute button
    /// is disabled so it cannot be pressed again.
    /// </summary>
    public void SpawnParachute()
    {
        UsingParachute = true;
        Instantiate(ParachutePrefab);
        canvasController.ParachuteBtn.enabled = false;
    }

    // JET-PACK
    public void SpawnJetPack()
    {
        //JetPack Prefab
        JetPack = Instantiate(Resources.Load<GameObject>("JetPack"));
        // Places the new jet pack at the character's pose, then 2 units ahead along the
        // character's own forward.
        JetPack.transform.position = PlayerCharacter.transform.position;
        JetPack.transform.rotation = PlayerCharacter.transform.rotation;
        JetPack.transform.Translate(0, 0, 2, Space.Self);
    }

    /// <summary>
    /// The jet pack must already be assigned, by SpawnJetPack or the inspector. The pack and the
    /// character are brought to one pose, the character is dropped 1.75 units along its own down
    /// axis, then parented with its world pose kept.
    /// </summary>
    public void EnterJetPack()
    {
        JetPack.transform.position = thirdPerson.transform.position;
        JetPack.transform.rotation = thirdPerson.transform.rotation;
        thirdPerson.transform.position = JetPack.transform.position;
        thirdPerson.transform.rotation = JetPack.transform.rotation;
        thirdPerson.transform.Translate(0, -1.75f, 0, Space.Self);
        thirdPerson.transform.SetParent(JetPack.transform, true);

        // A kinematic body and disabled input hand all movement to the jet pack until ExitJetPack.
        thirdPerson.m_Rigidbody.isKinematic = true;
        thirdPerson.userControl.enabled = false;

        PlayerAnimationActions.StartAction(AnimationActionsController.Actions.OpenParachute, false);

        ThirdPersonView.Distance = 12 * tpViewDefaultDistance;
    }

    /// <summary>
    /// Toggles the on-foot character between player-driven and passive. Its rotation is levelled to
    /// yaw only, so (10, 90, 5) becomes (0, 90, 0). Drag is zeroed and motion stopped. When
    /// inactive, the body is kinematic and its capsule a trigger.
    /// </summary>
    public void SetPlayerActive(bool active)
    {
        thirdPerson.transform.rotation = Quaternion.Euler(0, thirdPerson.transform.eulerAngles.y, 0);
        thirdPerson.m_Rigidbody.drag = 0;
        thirdPerson.Stop();
        thirdPerson.m_Rigidbody.isKinematic = !active;
        thirdPerson.m_Capsule.isTrigger = !active;
        thirdPerson.userControl.enabled = active;
        thirdPerson.userControl.GrowLegs();
        thirdPerson.enabled = active;
    }

    /// <summary>
    /// Clears both parachute flags and the button, unparents the character with its world pose
    /// kept, reactivates it and restores the camera distance.
    /// </summary>
    public void ExitJetPack()
    {
        UsingParachute = false;
        AbleToParachute = false;
        canvasController.ParachuteBtn.enabled = false;

        thirdPerson.transform.SetParent(null, true);

        SetPlayerActive(true);

        PlayerAnimationActions.StopAction();

        ThirdPersonView.Distance = tpViewDefaultDistance;
    }

    #region EFFECTS_MANAGER

    //Blood
    public void CreateBloodSplash(Vector3 Pos, Vector3 TranslateOffset)
    {
        // The splash quads form a ring of 10: the first ten calls instantiate, and later calls
        // move existing quads in turn. The 11th call reuses quad 0, the 12th quad 1, and the index
        // wraps from 9 back to 0.
        Quaternion bloodRotation = effectsM.BloodSplash.transform.rotation;

        if (instance.effectsM.BloodQuadPool.Count < 10)
        {
            GameObject quadblood = Instantiate(instance.effectsM.BloodSplash, Pos + TranslateOffset, bloodRotation);
            instance.effectsM.BloodQuadPool.Add(quadblood);
        }
        else
        {
            instance.effectsM.BloodQuadPool[instance.effectsM.BloodQuadIndex].transform.position = Pos + TranslateOffset;
            instance.effectsM.BloodQuadPool[instance.effectsM.BloodQuadIndex].transform.rotation = bloodRotation;
            instance.effectsM.BloodQuadIndex++;

            if (instance.effectsM.BloodQuadIndex > 9)
            {
                instance.effectsM.BloodQuadIndex = 0;
            }
        }
    }

    /// <summary>
    /// Blood particles use the same ring of 10, but each reuse is reactivated and scheduled to
    /// disable again after 2 s.
    /// </summary>
    public void CreateBloodParticle(Vector3 hitpoint)
    {
        if (effectsM.BloodParticlePool.Count < 10)
        {
            GameObject bloodParticle = Instantiate(effectsM.BloodParticle, hitpoint, Quaternion.identity);
            effectsM.BloodParticlePool.Add(bloodParticle);
            bloodParticle.GetComponent<OnlyDisableAfterSeconds>().DelayDisable(2f);
        }
        else
        {
            effectsM.BloodParticlePool[effectsM.BloodParticleIndex].transform.position = hitpoint;
            effectsM.BloodParticlePool[effectsM.BloodParticleIndex].transform.rotation = Quaternion.identity;
            effectsM.BloodParticlePool[effectsM.BloodParticleIndex].SetActive(true);
            effectsM.BloodParticlePool[effectsM.BloodParticleIndex].GetComponent<OnlyDisableAfterSeconds>().DelayDisable(2f);
            effectsM.BloodParticleIndex++;

            if (effectsM.BloodParticleIndex > 9)
            {
                effectsM.BloodParticleIndex = 0;
            }
        }
    }

    #endregion Effects

    #region INPUTCONTROLLER_FUNC

    /// <summary>
    /// Each flag records that its input axis is held. The matching action fires once on release,
    /// not on every frame the input is down.
    /// </summary>
    private bool lockEnterVehicle;
    private bool lockChangeRadio;
    private bool lockOpenMap;
    private bool lockOpenGunStore;
    private bool lockChangeGear;
    private bool lockThrowGrenade;
    private bool lockLaunchMissile;
    private bool lockOpenParachute;
    private bool lockOpenKeyboard;
    private bool lockOpenOptions;
    private bool lockReload;

    /// <summary>
    /// Releasing the enter input boards when on foot and not in cover, or exits when inside with a
    /// car held.
    /// </summary>
    private void DoEnterVehicleCheck()
    {
        if (InputController.GetAxis(InputAxis.Enter_Vehicle) != 0)
        {
            if (!lockEnterVehicle)
            {
                lockEnterVehicle = true;
            }
        }
        else
        {
            if (lockEnterVehicle)
            {
                // While StopRolling is still running, PlayerInsideVehicle is true and PlayerCar is
                // null, so a release in that window neither enters nor exits. The lock is still
                // cleared.
                if (!PlayerInsideVehicle)
                {
                    if (!ThirdPersonPlayerController.UserControl.InCover && !ThirdPersonPlayerController.UserControl.InCoverAnimation)
                    {
                        OnEnterVehicle();
                    }
                }
                else if (PlayerCar != null)
                {
                    ExitVehicle();
                }

                lockEnterVehicle = false;
            }
        }
    }

    /// <summary>
    /// Returns which horizontal side of the ray's line the position lies on, as +1 or -1. For a ray
    /// from the origin along +z, a point at x=+1 gives -1. A point on the line gives 1.
    /// </summary>
    private float GetSide(Vector3 position, Ray ray)
    {
        Vector3 anotherVector = ray.origin - position;
        return Mathf.Sign(Vector3.Cross(ray.direction, anotherVector).y);
    }

    /// <summary>
    /// On release, switches the radio station.
    /// </summary>
    private void DoChangeRadioCheck()
    {
        if (InputController.GetAxis(InputAxis.ChangeRadio) != 0)
        {
            if (!lockChangeRadio)
            {
                lockChangeRadio = true;
            }
        }
        else
        {
            if (lockChangeRadio)
            {
                canvasController.ChangeRadio();

                lockChangeRadio = false;
            }
        }
    }

    /// <summary>
    /// On release, toggles the minimap.
    /// </summary>
    private void DoOpenMapCheck()
    {
        if (InputController.GetAxis(InputAxis.Map) != 0)
        {
            if (!lockOpenMap)
            {
                lockOpenMap = true;
            }
        }
        else
        {
            if (lockOpenMap)
            {
                minimapManager.updateMinimapState();
                lockOpenMap = false;
            }
        }
    }

    /// <summary>
    /// On release, opens or closes the gun store.
    /// </summary>
    private void DoOpenGunStoreCheck()
    {
        if (InputController.GetAxis(InputAxis.OpenGunStore) != 0)
        {
            if (!lockOpenGunStore)
            {
                lockOpenGunStore = true;
            }
        }
        else
        {
            if (lockOpenGunStore)
            {
                canvasController.OpenCloseStore();
                lockOpenGunStore = false;
            }
        }
    }

    /// <summary>
    /// On release, toggles the airplane landing gear.
    /// </summary>
    private void DoChangeGear()
    {
        if (InputController.GetAxis(InputAxis.ChangeGear) != 0)
        {
            if (!lockChangeGear)
            {
                lockChangeGear = true;
            }
        }
        else
        {
            if (lockChangeGear)
            {
                canvasController.ChangeAirplaneGear();
                lockChangeGear = false;
            }
        }
    }

    private void DoThrowGrenade()
    {
        if (InputController.GetAxis(InputAxis.ThrowGrenade) != 0)
        {
            if (!lockThrowGrenade)
            {
                lockThrowGrenade = true;
            }
        }
        else
        {
            if (lockThrowGrenade)
            {
                // SpentGrenade is evaluated first, so a grenade is spent even when nothing
                // subscribes to OnGrenadeThrown.
                if (canvasController.SpentGrenade() && OnGrenadeThrown != null)
                {
                    OnGrenadeThrown();
                }

                lockThrowGrenade = false;
            }
        }

        // Runs every frame, whatever the grenade input state.
        canvasController.OnGrenadeThrow();
    }

    /// <summary>
    /// On release, launches a missile.
    /// </summary>
    private void DoLaunchMissile()
    {
        if (InputController.GetAxis(InputAxis.Missile) != 0)
        {
            if (!lockLaunchMissile)
            {
                lockLaunchMissile = true;
            }
        }
        else
        {
            if (lockLaunchMissile)
            {
                canvasController.CreateMissile();
                lockLaunchMissile = false;
            }
        }
    }

    private void DoOpenParachute()
    {
        // The input is only polled while a parachute is allowed; otherwise the lock keeps whatever
        // state it had.
        if (AbleToParachute)
        {
            if (InputController.GetAxis(InputAxis.Parachute) != 0)
            {
                if (!lockOpenParachute)
                {
                    lockOpenParachute = true;
                }
            }
            else
            {
                if (lockOpenParachute)
                {
                    SpawnParachute();
                    lockOpenParachute = false;
                }
            }
        }
    }

    /// <summary>
    /// On release, toggles the keyboard info screen.
    /// </summary>
    private void DoOpenKeyboardCheck()
    {
        if (InputController.GetAxis(InputAxis.OpenKeyboardInfo) != 0)
        {
            if (!lockOpenKeyboard)
            {
                lockOpenKeyboard = true;
            }
        }
        else
        {
            if (lockOpenKeyboard)
            {
                canvasController.OpenCloseKeyboard();
                lockOpenKeyboard = false;
            }
        }
    }

    /// <summary>
    /// On release, toggles the options screen.
    /// </summary>
    private void DoOpenOptionsCheck()
    {
        if (InputController.GetAxis(InputAxis.Options) != 0)
        {
            if (!lockOpenOptions)
            {
                lockOpenOptions = true;
            }
        }
        else
        {
            if (lockOpenOptions)
            {
                canvasController.OpenCloseOptions();
                lockOpenOptions = false;
            }
        }
    }



    #endregion INPUTCONTROLLER_FUNC

    #region VehicleRelated

    /// <summary>
    /// Returns the nearest target within 15 units, or null if the list is empty or every target is
    /// farther. 225 is 15 squared: targets at 10 and 20 give 100 and 400, and only the first
    /// qualifies.
    /// </summary>
    public Transform GetClosestObj(List<Transform> Targets, Transform CurrentPosition)
    {
        Transform nearestObj = null;
        float NearestSQRdist = Mathf.Infinity;
        int Max = Targets.Count;

        // The loop runs backwards so that RemoveAt does not shift entries not yet visited. It
        // removes destroyed entries from the caller's own list.
        for (int i = Max - 1; i > -1; i--)
        {
            if (Targets[i] == null)
            {
                Targets.RemoveAt(i);
            }
            else
            {
                Vector3 distVector = Targets[i].position - CurrentPosition.position;
                float sqrDist = distVector.sqrMagnitude;

                if (sqrDist < NearestSQRdist)
                {
                    // The strict comparison above keeps the first target found at an equal
                    // distance, which is the higher index because of the backward loop.
                    if (sqrDist <= 225) //Less than 15 units
                    {
                        NearestSQRdist = sqrDist;
                        nearestObj = Targets[i];
                    }
                }
            }
        }
        return nearestObj;
    }

    #endregion VehicleRelated

    /// <summary>
    /// On release, opens the reload store.
    /// </summary>
    private void DoReloadCheck()
    {
        if (InputController.GetAxis(InputAxis.Reload) != 0)
        {
            if (!lockReload)
            {
                lockReload = true;
            }
        }
        else
        {
            if (lockReload)
            {
                canvasController.OpenReloadStore();

                lockReload = false;
            }
        }
    }

    #region Playable area

    const float MaxPos = 2500;
    float TimerCheckPlayerPos = 0f;
    /// <summary>
    /// Checks about every 3 s. Outside ±2500 on x and z, above 2500, or below a height of 150
    /// counts as outside. The first outside check shows the warning, and each consecutive one adds
    /// to KillTimer.
    /// </summary>
    private void CheckIfPlayerAreInPlayableArea()
    {
        TimerCheckPlayerPos += Time.deltaTime;

        if (TimerCheckPlayerPos > 3f)
        {
            playerpos = PlayerCharacter.transform.position;

            if (playerpos.x > MaxPos || playerpos.x < -MaxPos || playerpos.y > MaxPos || playerpos.y < 150f || playerpos.z > MaxPos || playerpos.z < -MaxPos)
            {
                if (!ShowingWarning)
                {
                    canvasController.LeavingAreaWarning.SetActive(true);
                    ShowingWarning = true;
                }

                if (ShowingWarning)
                {
                    KillTimer++;

                    // A kill happens on the 4th consecutive outside check, about 12 s. Resetting
                    // to -2 then allows the next kill only after 6 more checks.
                    if (KillTimer > 3)
                    {
                        KillPlayer();
                        KillTimer = -2;
                    }
                }
            }
            else
            {
                // Coming back inside hides the warning and resets the count. KillPlayer also hides
                // the warning but leaves ShowingWarning set, so the warning stays hidden until the
                // player returns and leaves again.
                if (ShowingWarning)
                {
                    canvasController.LeavingAreaWarning.SetActive(false);
                    ShowingWarning = false;
                    KillTimer = 0;
                }
            }

            // The timer is reset to zero rather than reduced by 3, so each interval runs slightly
            // past 3 s.
            TimerCheckPlayerPos = 0;
        }
    }
    Vector3 playerpos;
    bool ShowingWarning = false;
    
    int KillTimer = 0;

    /// <summary>
    /// Any vehicle is left at once through OnFinishExitCar, with no exit animation, before the
    /// delayed death.
    /// </summary>
    public void KillPlayer()
    {
        canvasController.LeavingAreaWarning.SetActive(false);

        if (PlayerInsideVehicle)
        {
            OnFinishExitCar();
            instance.PlayerInsideVehicle = false;
        }

        StartCoroutine(DelayDeath());
    }

    /// <summary>
    /// After 1 s, the character is put back on foot in third-person view. 1000-power damage is
    /// applied only while health is above zero, so an already-dead character is not damaged again.
    /// Its motion is then zeroed.
    /// </summary>
    IEnumerator DelayDeath()
    {
        yield return wait1;

        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.ThirdPersonView);
        SetPlayerActive(true);

        if (PlayerCharacter.GetComponent<HealthHandler>().currentHealth > 0)
        {
            DamageSource dmgS = new DamageSource();
            dmgS.power = 1000;
            dmgS.type = DamageType.Normal;
            dmgS.source = PlayerCharacter.transform;
            PlayerCharacter.GetComponent<HealthHandler>().TakeDamage(dmgS);
        }

        PlayerCharacter.GetComponent<Rigidbody>().velocity = Vector3.zero;
        PlayerCharacter.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    }

    #endregion Playable area

    #region SLIDER_THROTTLE
    /// <summary>
    /// For planes and helicopters, the throttle slider mirrors the throttle axis each frame.
    /// </summary>
    private void UpdateSliderThrottle()
    {
        if (PlayerInsideVehicle && PlayerCarVehicleFind != null)
        {
            if (PlayerCarVehicleFind.vehicleCategory == VehicleCategory.Airplane || PlayerCarVehicleFind.vehicleCategory == VehicleCategory.Helicopter)
            {
                canvasController.ThrottleSlider.value = InputController.GetAxis(InputAxis.Throttle);
            }
        }
    }
    #endregion SLIDER_THROTTLE

    #region BUTTONS_CONFIG
    /// <summary>
    /// Counts the nearby-car list without GetClosestObj's 15-unit limit or the upright check. The
    /// button can therefore show when OnEnterVehicle would still decline.
    /// </summary>
    private void EnterVehicleBtnManager()
    {
        if (!PlayerInsideVehicle && nearestCar.NearestCars.Count > 0)
        {
            canvasController.EnterVehicle.enabled = true;
        }
        else
        {
            canvasController.EnterVehicle.enabled = false;
        }
    }

    /// <summary>
    /// Visibility follows armour only: the buy button and its text show whenever current armour
    /// differs from maximum.
    /// </summary>
    private void BuyLifeVisibleHandler()
    {
        if (playerHealth.currentArmor != playerHealth.maxArmor)
        {
            canvasController.BuyHealth.enabled = true;
            canvasController.buyHealthText.enabled = true;
        }
        else
        {
            canvasController.BuyHealth.enabled = false;
            canvasController.buyHealthText.enabled = false;
        }
    }
    #endregion BUTTONS_CONFIG

    /// <summary>
    /// Each frame runs button visibility, then the input checks, then the playable-area timer, the
    /// escape key, prop spawning around the camera and the throttle slider.
    /// </summary>
    private void Update()
    {
        EnterVehicleBtnManager();
        BuyLifeVisibleHandler();

        // INPUT OR KEYBOARD
        DoEnterVehicleCheck();
        DoOpenMapCheck();
        DoOpenGunStoreCheck();
        DoChangeGear();
        DoThrowGrenade();
        DoOpenParachute();
        DoLaunchMissile();
        DoReloadCheck();

        CheckIfPlayerAreInPlayableArea();

        DoOpenKeyboardCheck();
        DoOpenOptionsCheck();

        Escape();

        propsSpawner.SpawnObjects(MainCameraTransform.position);

        // SLIDER THROTTLE
        UpdateSliderThrottle();
    }

    #region ESCAPE_KEY

    /// <summary>
    /// Works as a stack of OpenableObjects values, with the most recently opened screen last;
    /// escape closes only that last one. The close calls it makes are expected to remove their own
    /// entry.
    /// </summary>
    public List<int> OpenedObjects = new List<int>();
    //Open objects:
    //0-MAPA
    //1-Loja
    //2-ReloadScreen
    //3-KeyboardConfigScreen
    //4-OptionsScreen
    //5-AvailableMissionBox
    //6-AvailableMissionScreen
    //7-MissionCompleted
    //8-ChangePlayerPopUp
    //9-BuyAmmoScreen
    //10-BuyCoinScreen
    public enum OpenableObjects
    { Map,Store,ReloadScreen,KeyboardConfigScreen,OptionsScreen,AvailableMissionBox,AvailableMissionScreen,MissionCompleted,ChangePlayerPopUp,BuyAmmoScreen,BuyCoinScreen}

    /// <summary>
    /// The caller ensures the list is non-empty. A stored value outside the enum's range matches no
    /// case and does nothing. BuyAmmoScreen uses the same call as ReloadScreen.
    /// </summary>
    private void EscapePressed()
    {
        switch ((OpenableObjects)OpenedObjects[OpenedObjects.Count - 1])
        {

            case OpenableObjects.Map:
                minimapManager.updateMinimapState();
                break;

            case OpenableObjects.Store:
                canvasController.OpenCloseStore();
                break;

            case OpenableObjects.ReloadScreen:
                canvasController.OpenReloadStore();
                break;

            case OpenableObjects.KeyboardConfigScreen:
                canvasController.OpenCloseKeyboard();
                break;

            case OpenableObjects.OptionsScreen:
                canvasController.OpenCloseOptions();
                break;

            case OpenableObjects.AvailableMissionBox:
                MissionAvailablePopup.Hide();
                break;

            case OpenableObjects.AvailableMissionScreen:
                canvasController.MissionAvailableScreen.Hide();
                break;

            case OpenableObjects.MissionCompleted:
                canvasController.MissionCompletedScreen.Hide();
                break;

            case OpenableObjects.ChangePlayerPopUp:
                canvasController.ChangePlayerBoard.SetActive(false);
                // List.Remove drops the first matching entry, not necessarily the last one.
                if (instance.OpenedObjects.Contains((int)OpenableObjects.ChangePlayerPopUp))
                {
                    instance.OpenedObjects.Remove((int)OpenableObjects.ChangePlayerPopUp);
                }
                break;

            case OpenableObjects.BuyAmmoScreen:
                canvasController.OpenReloadStore();
                break;

            case OpenableObjects.BuyCoinScreen:
                canvasController.PanelCoinPack.SetActive(false);
                break;
        }
    }

    bool LockEscape = false;
    /// <summary>
    /// GetKeyDown is true only on the frame of the press, so the lock clears on the next frame and
    /// each press closes at most one screen.
    /// </summary>
    private void Escape()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!LockEscape)
            {
                if (OpenedObjects.Count > 0)
                {
                    EscapePressed();
                }
                LockEscape = true;
            }
        }
        else
        {
            if (LockEscape)
            {
                LockEscape = false;
            }
        }
    }
    #endregion ESCAPE_KEY

    #region OTHERS_SINGLETONS
    /// <summary>
    /// Materials are looked up by the enum's order, so the inspector array needs at least five
    /// entries in that order. A shorter array throws IndexOutOfRangeException.
    /// </summary>
    [System.Serializable]
    public class GMRendering
    {
        public Material[] materials;

        public enum MaterialType
        {
            VehicleDestroyed, SemaphoreRed, SemaphoreYellow, SemaphoreGreen, SemaphoreWhite
        }

        public Material GetMaterial(MaterialType type)
        {
            return materials[(int)type];
        }
    }

    public static GMRendering Rendering
    {
        get { return instance.rendering; }
    }

    public GMRendering rendering;

    /// <summary>
    /// The four physic materials follow the enum order. Inside this class, the static Physics
    /// property hides UnityEngine.Physics, which is why CheckCarDirection names UnityEngine.Physics
    /// in full.
    /// </summary>
    [System.Serializable]
    public class GMPhysics
    {
        public PhysicMaterial[] materials;

        public enum PhysicMaterialType
        {
            SemiBouncy, VehiclePMaterial, MaxFriction, SemiSemiBouncy
        }

        public PhysicMaterial GetMaterial(PhysicMaterialType type)
        {
            return materials[(int)type];
        }
    }

    public static GMPhysics Physics
    {
        get { return instance.physics; }
    }

    public GMPhysics physics;

    /// <summary>
    /// Reward sprites are indexed by the enum order, so the inspector array needs at least three
    /// entries in that order.
    /// </summary>
    [System.Serializable]
    public class GMHud
    {
        public Sprite[] sprites;

        public enum SpriteType
        {
            RewardIconMoney, RewardIconAmmo, RewardIconGrenade
        }

        public Sprite GetSprite(SpriteType type)
        {
            return sprites[(int)type];
        }
    }

    public static GMHud HUD
    {
        get { return instance.hud; }
    }

    public GMHud hud;

    #endregion OTHERS_SINGLETONS
}
