/*
 * Drives the player character from input. Update latches jump, polls for nearby melee targets and
 * cover, turns edge-detected button presses into actions and eases the camera target, while
 * FixedUpdate turns the movement axes into camera-relative walking or swimming for
 * ThirdPersonCharacter. Cover, melee takedowns, throwables and C4 are sequences started by a press
 * and finished by animation time events, end callbacks or coroutines that give back movement,
 * input and camera. Shared flags such as inCover, inAim, actionRunning, lockInputs and active
 * decide which paths run each frame. LockCamera and UnlockCamera work as a pair: LockCamera
 * records whether first person was active, so that UnlockCamera can go back to it.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Animator, ThirdPersonCharacter and HealthHandler are guaranteed by these attributes. Awake also
/// reads a KnockableObject and a CameraTargets/ThirdPersonCamTarget child without null checks, so
/// both must exist on the object.
/// </summary>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(ThirdPersonCharacter))]
[RequireComponent(typeof(HealthHandler))]
public class ThirdPersonUserControl : MonoBehaviour
{
    // The character controlled by the player
    [HideInInspector]
    public ThirdPersonCharacter m_Character;

    /// <summary>
    /// Static, so it applies to every instance. When true, the Fire1 and Fire2 paths pass false to
    /// AutoAimHandler.AcquireTarget.
    /// </summary>
    public static bool PreventTargetLock = false;

    /// <summary>
    /// Gates FixedUpdate movement completely. It is cleared when a melee takedown starts and set
    /// again in OnActionEnded.
    /// </summary>
    [HideInInspector]
    public bool active = true;

    /// <summary>
    /// Assigned in Awake from GetComponent&lt;Transform&gt;(). Every position and rotation change
    /// in this class goes through it.
    /// </summary>
    public Transform transform;

    private Transform m_Cam;                  // A reference to the active viewmode camera transform

    /// <summary>
    /// The upper-leg bones, taken in Start as the parents of the lower-leg bones. Scaling them also
    /// scales the lower leg and foot beneath them.
    /// </summary>
    private Transform leftLeg;
    private Transform rightLeg;

    private Camera mainCam;

    private Vector3 m_CamForward;             // The current forward direction of the camera
    private Vector3 m_Move;                   // the world-relative desired move direction, calculated from the camForward and user input.
    /// <summary>
    /// Latched true in Update when Jump reads non-zero. It is cleared only at the end of a
    /// FixedUpdate that runs while active, so a press made in a frame with no physics step still
    /// reaches Move.
    /// </summary>
    private bool m_Jump;
    /// <summary>
    /// Reset to zero on each melee press. OnActionEnded treats zero as "nothing saved", so a player
    /// standing exactly at the world origin would not be moved back.
    /// </summary>
    private Vector3 prevPos = Vector3.zero;   // last player position before action

    /// <summary>
    /// Seconds without Fire1 held, counted in OnAnimatorMove outside cover. Once it reaches
    /// untoggleCombatDelay (2 s), m_toggleCombat clears.
    /// </summary>
    private float untoggleCombatElapsed;
    private float untoggleCombatDelay = 2f;

    /// <summary>
    /// Combat flag that other code can set. UnlockCamera sets it to true when returning to first
    /// person, and FixedUpdate ORs it into inCombat.
    /// </summary>
    public bool toggleCombat;

    /// <summary>
    /// Internal combat flag. It is raised when aiming out of cover, cleared when that aim is
    /// dropped, and also cleared after 2 s outside cover without Fire1.
    /// </summary>
    private bool m_toggleCombat;

    private Vector3 camDesiredPos;

    public CoverSurface currentCover;         // currently selected surface to go behind
    public CoverPosition newCurrentCover;         // defines new properties of the cover the player is gonna take

    /// <summary>
    /// Edge latches. Each one is set when its axis first reads non-zero and cleared when the axis
    /// returns to zero, so a held button triggers its action only once.
    /// </summary>
    private bool startMissionPressed;
    private bool meleePressed;
    private bool fire1Pressed;
    private bool fire2Pressed;

    /// <summary>
    /// Set by LockMovement and cleared by RestoreMovement. While it is set, HandleInputs returns at
    /// once, but jump latching, cover polling and camera easing still run.
    /// </summary>
    private bool lockInputs = false;      // locks all player inputs

    private bool enterCoverPressed;
    private bool mouseScrollWheel;

    /// <summary>
    /// Seconds between melee-target scans in UpdatePossiblePunchs.
    /// </summary>
    private const float updatePunchInteval = 0.16f; 
    private float updatePunchElapsed = 0;

    /// <summary>
    /// Never assigned in this class. When true, FixedUpdate calls Swim instead of
    /// ThirdPersonCharacter.Move.
    /// </summary>
    public bool isSwimming;

    private float swimSpeed = 5f;

    // Action settings
    public AnimationActionsController actionsController;

    /// <summary>
    /// True from the start of a melee takedown until OnActionEnded. It blocks new melee presses and
    /// hides the melee button.
    /// </summary>
    public bool actionRunning = false;

    /// <summary>
    /// View mode, in its int form, that OnActionEnded restores. The takedown code never stores
    /// VehicleView here.
    /// </summary>
    private int prevMode;

    /// <summary>
    /// Target of the current takedown. It is set in OnMeleePressed and read later by the time-event
    /// callbacks.
    /// </summary>
    private AnimationActionsController targetsActions;

    /// <summary>
    /// Pedestrian target of the current takedown. It is read again when the delayed damage
    /// coroutine fires.
    /// </summary>
    private PedestrianActionsController PedestriatargetsActions;

    public HealthHandler healthHandler;

    private Rigidbody rigidbody;

    /// <summary>
    /// Toggled by OnAimPressed. While it is true and a target is locked, OnAnimatorMove starts
    /// shooting once the aim curve reaches 1.
    /// </summary>
    private bool inAim; // cached combat aim status

    // Animator parameter hashes
    private const int hashAimCurve = 2049674502;
    private const int hashCoverSide = -21415237;
    private const int hashLateral = -1303210471;
    private const int hashForward = 673977882;
    private const int hashCoverEmerge = 375046118;
    private const int hashInCover = -185934046;
    private const int hashCrouch = -2015693266;
    private const int hashInCombat = -1287227878;
    private const int hashFallSpeed = 1814364505;

    // COVER SETTING
    public bool InCoverAnimation = false;   // inform to other objects that playerController is adjusting to take cover position

    public GameObject weaponContainer;

    /// <summary>
    /// Snap position, computed in NewEnterCover as 0.25 units back from the cover point along its
    /// forward, at the player's current height.
    /// </summary>
    private Vector3 idealPos;
    private Vector3 idealDir;

    private Transform camTarget;            // point of view target object
    private Vector3 camTargetOrigin;        // initial point of view target position

    private float camOriginalFOV;           // initial camera FOV

    private SmoothRotation smoothRot;

    private bool inCover;

    private const float updatePossibleCoverInterval = 0.5f;         // time interval for update covers that player current can take
    private float updatePossibleCoverElapsed;                       // time elapsed since last update covers

    /// <summary>
    /// Set in Start from the quality level, so higher quality levels poll for cover more often.
    /// </summary>
    private float updatePossibleCoverQualityInterval;               // optimized time interval depending quality level

    /// <summary>
    /// Rotation the player holds while in cover. OnAnimatorMove slerps from it toward the target by
    /// the aim-curve weight.
    /// </summary>
    private Quaternion idealRot;

    /// <summary>
    /// Base distance for cover. NewEnterCover casts half of it (2 units) and UpdatePossibleCover
    /// casts twice it (8 units). The cover button shows below half of it, and a cover position must
    /// lie within the full 4 units to be taken.
    /// </summary>
    private const float fairCoverDistance = 4f;

    private const int coverLayerMask = (int)LayerMasks.Covers;

    /// <summary>
    /// Cached waits for delayed pedestrian damage: 0.5 s after an uppercut and 4.5 s after a
    /// stealth kill.
    /// </summary>
    private WaitForSeconds wait05 = new WaitForSeconds(0.5f);
    private WaitForSeconds wait4dot5 = new WaitForSeconds(4.5f);

    private bool wasFirstPerson; // save player viewmode state  before enter in cover

    /// <summary>
    /// Set when a molotov spawns and cleared 0.4 s later by DrawThrowableWeapon. FixedUpdate hides
    /// a thrown weapon while it is set.
    /// </summary>
    private bool weaponThrown = false;

    /// <summary>
    /// Holds the latest pooled object spawned by the Instantiate callbacks.
    /// </summary>
    private GameObject temp;

    /// <summary>
    /// Last combat state written to WeaponVisible. Because it starts at true, the first non-combat
    /// FixedUpdate hides the weapon.
    /// </summary>
    private bool inCombatCache = true;

    //COVER CORNER 
    private int coverCorner;


    /// <summary>
    /// Caches components and camera data, and subscribes to damage and knockdown events.
    /// camOriginalFOV and m_Cam are set only when a main camera is tagged. Without one, FixedUpdate
    /// falls back to world axes, and UpdatePossibleCover and NewEnterCover would fail on m_Cam.
    /// </summary>
    void Awake()
    {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody>();

        mainCam = Camera.main;
        smoothRot = GetComponent<SmoothRotation>();

        if (mainCam != null)
        {
            m_Cam = mainCam.transform;
            camOriginalFOV = mainCam.fieldOfView;
        }
        else
        {
            Debug.LogWarning(
                "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.", gameObject);
            // we use self-relative controls in this case, which probably isn't what the user wants, but hey, we warned them!
        }

        m_Character = GetComponent<ThirdPersonCharacter>();

        // This child must exist. Its starting local position becomes the rest point that
        // UpdateCamPos eases back to after cover.
        camTarget = transform.Find("CameraTargets/ThirdPersonCamTarget");

        camTargetOrigin = camTarget.localPosition;
        camDesiredPos = camTargetOrigin;

        actionsController = GetComponent<AnimationActionsController>();

        healthHandler = GetComponent<HealthHandler>();

        // Subscribed here rather than in OnEnable, so enabling or disabling this component does
        // not change these subscriptions.
        healthHandler.OnDamageTaken += OnDamageTaken;

        GetComponent<KnockableObject>().OnKnockdown += OnKnockdown;
        GetComponent<KnockableObject>().OnGetUp += OnKnockdownEnded;
    }

    /// <summary>
    /// Per-frame order: latch jump, force a cover exit if the movable cover began moving, poll
    /// melee and cover opportunities, handle button presses, then ease the camera target. Physics
    /// movement happens in FixedUpdate.
    /// </summary>
    private void Update()
    {
        // Get the world-relative input directions of move and jump.
        if (!m_Jump)
        {
            m_Jump = InputController.GetAxis(InputAxis.Jump) != 0;
        }

        // close cover - code-wise, is put here because sometimes animations not update plenty 
        // the change from movable to static cover 
        if (inCover && currentCover.mode == CoverSurface.Mode.Movable && currentCover.isMoving)
        {
            // With inCover true the toggle takes its exit branch, so the player leaves a movable
            // cover as soon as the cover starts moving.
            OnCoverPressed();
        }

        UpdatePossiblePunchs();
        UpdatePossibleCover();

        HandleInputs();

        UpdateCamPos();
    }

    private void Start()
    {
        // Reference of player legs
        leftLeg = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.LeftLowerLeg).parent; // lower leg -> upper leg
        rightLeg = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.RightLowerLeg).parent;

        GTA2GameManager.OnVehicleEnter += ShrinkLegs;

        // A level above zero divides the 0.5 s base interval by the level. Level 2 gives 0.25 s
        // and level 5 gives 0.1 s, while level 0 keeps 0.5 s.
        updatePossibleCoverQualityInterval = QualitySettings.GetQualityLevel() > 0 ? updatePossibleCoverInterval / QualitySettings.GetQualityLevel() : updatePossibleCoverInterval;
    }

    // grenade thrown delegate method - implement here to throw actions here
    private void OnEnable()
    {
        // Grenade throws and vehicle enter and exit arrive as the game manager's events.
        // OnBeforeVehicleEnter locks the camera, and OnVehicleExit unlocks it and restores first
        // person if that was active.
        GTA2GameManager.OnGrenadeThrown += OnGrenadeThrown;
        GTA2GameManager.OnVehicleExit += UnlockCamera;

        GTA2GameManager.OnBeforeVehicleEnter += LockCamera;

        ViewModeManager.OnModeChanged += OnViewModeChanged;

        // Restores LockOnView's default offsets every time the component is enabled.
        LockOnView.RestoreDefaultOffsets();
    }

    private void OnDisable()
    {
        GTA2GameManager.OnGrenadeThrown -= OnGrenadeThrown;
        GTA2GameManager.OnVehicleExit -= UnlockCamera;
        GTA2GameManager.OnBeforeVehicleEnter -= LockCamera;
    }

    // hide legs when entering a vehicle, except boats
    public void ShrinkLegs()
    {
        // Reads the vehicle the game manager found for the player. For boats, the legs stay
        // visible.
        if (GTA2GameManager.instance.PlayerCarVehicleFind.vehicleCategory == VehicleCategory.Boat)
        {
            return;
        }

        if (leftLeg != null)
        {
            // Zero scale on the upper leg collapses the lower leg and foot along with it.
            leftLeg.transform.localScale = Vector3.zero;
        }

        if (rightLeg != null)
        {
            rightLeg.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Undoes ShrinkLegs by setting both upper legs to unit scale, whatever scale they had before.
    /// </summary>
    public void GrowLegs()
    {
        if (leftLeg != null)
        {
            leftLeg.transform.localScale = Vector3.one;
        }

        if (rightLeg != null)
        {
            rightLeg.transform.localScale = Vector3.one;
        }
    }


    /// <summary>
    /// Any view change drops the auto-aim target and hides the sniper scope. Leaving vehicle view
    /// also unparents the main camera.
    /// </summary>
    public void OnViewModeChanged(ViewModeManager.ViewModeType active, ViewModeManager.ViewModeType previous)
    {
        AutoAimHandler.ReleaseTarget(true);
        SniperScope.Hide();

        if (previous == ViewModeManager.ViewModeType.VehicleView)
        {
            ViewModeManager.MainCameraTransform.SetParent(null);
        }

    }

    /// <summary>
    /// Outside cover, this only times out the internal combat flag. In cover, it drives the
    /// upper-body layer, the camera peek offset, turning toward a locked target and automatic
    /// firing from the animator's aim and side curves.
    /// </summary>
    private void OnAnimatorMove()
    {
        if (inCover)
        {
            // Treated as a blend weight: any value above 0 starts turning toward the target, and 1
            // or more allows shooting. Layer 1 follows it, so the aiming layer fades in as the
            // character emerges.
            float inCoverWieght = m_Character.m_Animator.GetFloat(hashAimCurve);
            float peekFactor = m_Character.m_Animator.GetFloat(hashCoverSide);

            m_Character.m_Animator.SetLayerWeight(1, inCoverWieght);

            // The peek value shifts the camera target sideways. A value of 1 puts it 0.88 right of
            // centre, and -1 puts it 0.88 left.
            UpdateCamDesiredPos(peekFactor);

            if (AutoAimHandler.TargetAquired)
            {
                // Start shooting when animation is complete - apply only when get weapon
                if (inCoverWieght >= 1 && inAim)
                {
                    ThirdPersonPlayerController.WeaponsController.StartShooting();
                }

                Vector3 direction = AutoAimHandler.Target.position - (transform.position);
                Quaternion toRotation = Quaternion.LookRotation(direction);

                // If is getting ready rotate to
                if (inCoverWieght > 0)
                {
                    // disable input axis to don't interfer on rotation
                    ThirdPersonView.UseInput = false;

                    // While emerging, ThirdPersonView stops reading look input and is steered to
                    // face the target instead.
                    ThirdPersonView.TargetRotation = toRotation;
                }
                else
                {
                    ThirdPersonView.UseInput = true;
                }

                // Blends from the cover-facing rotation to facing the target (turned by the
                // weapon's yaw offset) by the aim weight. At 0.5 the player is halfway round; at 0
                // it holds idealRot.
                transform.rotation = Quaternion.Slerp(idealRot, Quaternion.LookRotation(Quaternion.AngleAxis(FPSWeaponsController.ActiveWeaponAttributes.yRotationOffset, Vector3.up) * direction), inCoverWieght);
                direction.y = 0;
            }
            else
            {
                ThirdPersonView.UseInput = true;

                // Without a target, the player stays locked to the cover-facing rotation and any
                // firing stops.
                transform.rotation = idealRot;
                ThirdPersonPlayerController.WeaponsController.StopShooting();
            }
        }
        else
        {
            // Every frame without Fire1 held adds deltaTime, and holding Fire1 resets the count to
            // 0. After 2 s in total the flag clears.
            if (m_toggleCombat)
            {
                if (!fire1Pressed)
                {
                    untoggleCombatElapsed = untoggleCombatElapsed + Time.deltaTime;
                }
                else
                {
                    untoggleCombatElapsed = 0;
                }

                if (untoggleCombatElapsed >= untoggleCombatDelay)
                {
                    m_toggleCombat = false;
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the health and armor bars with current/max ratios, flashes the damage border, then
    /// shows the direction icon.
    /// </summary>
    public void OnDamageTaken(DamageSource source)
    {
        PlayerHealthBar.UpdateHealth(healthHandler.currentHealth / healthHandler.maxHealth, healthHandler.currentArmor / healthHandler.maxArmor);
        GTA2GameManager.instance.canvasController.uidamageBorder.StartFadeFunc();

        ShowDamageIcon(source);
    }

    /// <summary>
    /// Passes the icon a signed angle between the camera's forward and the flattened direction to
    /// the damage source. With forward (0,0,1), a source straight to the right gives acos(0) = 90
    /// and cross.y = 1, so the result is -90; a source to the left gives cross.y = -1, so +90. With
    /// no source the angle is 0.
    /// </summary>
    public void ShowDamageIcon(DamageSource source)
    {
        float angle = 0;

        if (source.source != null)
        {
            Vector3 sourceDirection = (source.source.position - transform.position);
            sourceDirection.y = 0;
            sourceDirection.Normalize();

            Vector3 FPVforward = ViewModeManager.MainCameraTransform.forward;

            angle = Vector3.Dot(FPVforward, sourceDirection);
            angle = Mathf.Acos(angle) * Mathf.Rad2Deg;

            // Acos returns 0 to 180, so -Mathf.Sign(angle) is always -1 and the sign of the result
            // comes only from the cross product's y.
            angle *= -Mathf.Sign(angle) * Mathf.Sign(Vector3.Cross(FPVforward, sourceDirection).y);
        }

        IconDamage.Show(angle);
    }

    /// <summary>
    /// Stops firing. If the player survives, it locks the camera out of first person and hands
    /// control to the Knocked AI state while the knock animation plays.
    /// </summary>
    public void OnKnockdown()
    {
        ThirdPersonPlayerController.WeaponsController.StopShooting();

        if (healthHandler.IsAlive)
        {
            LockCamera();
            GetComponent<AnimatedKnockableObject>().StartKnock();
            GetComponent<AIStateMachine>().ChangeState((int)PlayerAIStates.Knocked);
        }
    }

    /// <summary>
    /// Always unlocks the camera, even when the player is dead. The AI state and movement return
    /// only if the player is alive.
    /// </summary>
    public void OnKnockdownEnded()
    {
        UnlockCamera();

        if (healthHandler.IsAlive)
        {
            GetComponent<AIStateMachine>().ChangeState((int)PlayerAIStates.UserControlled);
            GetComponent<AnimatedKnockableObject>().RestoreMovement();
            GetComponent<AnimatedKnockableObject>().SetIsGrounded(true);
        }
    }

    /// <summary>
    /// Records in wasFirstPerson whether first person was active, switches to third person and
    /// locks first-person mode through ViewModeManager. A second call before UnlockCamera sees
    /// third person and overwrites wasFirstPerson with false.
    /// </summary>
    public void LockCamera()
    {
        ThirdPersonPlayerController.WeaponsController.StopShooting();

        if (ViewModeManager.ActiveMode == (int)ViewModeManager.ViewModeType.FirstPersonView) // if is in FPV switch to TPV just for transition animation
        {
            wasFirstPerson = true;

            ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.ThirdPersonView);
        }
        else
        { 
            wasFirstPerson = false;
        }

        ViewModeManager.LockMode(ViewModeManager.ViewModeType.FirstPersonView);
    }

    /// <summary>
    /// Reverses LockCamera. Returning to first person also sets toggleCombat, which nothing in this
    /// class clears again, so inCombat stays true.
    /// </summary>
    public void UnlockCamera()
    {
        ViewModeManager.UnlockMode(ViewModeManager.ViewModeType.FirstPersonView);

        if (wasFirstPerson)
        {
            toggleCombat = true;

            ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.FirstPersonView);
        }
    }

    private void UpdateCamPos()
    {
        // Exponential ease: each frame covers deltaTime*10 of the remaining gap, about 17% at 60
        // fps.
        camTarget.localPosition = Vector3.Lerp(camTarget.localPosition, camDesiredPos, Time.deltaTime * 10);
    }

    private void UpdateCamDesiredPos(float delta)
    {
        // Keeps only the origin's height and adds delta*0.88 to the right, so delta 0.5 gives
        // (0.44, y, 0). The origin's x and z are dropped.
        camDesiredPos = (new Vector3(0, camTargetOrigin.y, 0)) + (delta * Vector3.right * .88f);
    }

    private void UpdateCamFOV(float delta)
    {
        mainCam.fieldOfView = camOriginalFOV + (delta * 30f);
    }

    private void HandleInputs()
    {
        // Presses made during a cover transition are dropped, not queued. Their latches keep
        // whatever state they had.
        if (lockInputs)
        {
            return;
        }

        // HANDLE MOUSE SCROLL WHEEL INPUT
        HandleMouseScrollWheelInput();

        // HANDLE ENTER COVER INPUT
        HandleEnterCoverInput();

        // HANDLE FIRE 1 INPUT
        HandleFire1Input();

        // HANDLE FIRE 2 INPUT
        HandleFire2Input();

        // HANDLE MELEE INPUT
        HandleMeleeInput();

        // HANDLE START MISSION INPUT
        HandleStartMissionInput();
    }

    /// <summary>
    /// Starts the triggered mission once per press; holding the button does not repeat it.
    /// </summary>
    private void HandleStartMissionInput()
    {
        if (InputController.GetAxis(InputAxis.Start_Mission) != 0)
        {
            if (!startMissionPressed)
            {
                startMissionPressed = true;

                OnStartMissionPressed();
            }
        }
        else
        {
            startMissionPressed = false;
        }
    }

    private void HandleMeleeInput()
    {
        if (InputController.GetAxis(InputAxis.Melee) != 0)
        {
            if (!meleePressed)
            {
                meleePressed = true;

                OnMeleePressed();
            }
        }
        else
        {
            meleePressed = false;
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one also reports the release, once, when the axis returns to
    /// zero after a press.
    /// </summary>
    private void HandleFire1Input()
    {
        if (InputController.GetAxis(InputAxis.Fire1) != 0)
        {
            if (!fire1Pressed)
            {
                fire1Pressed = true;

                OnShootPressed();
            }
        }
        else
        {
            if (fire1Pressed)
            {
                fire1Pressed = false;

                OnShootReleased();
            }
        }
    }

    /// <summary>
    /// In third person or vehicle view, each press toggles the auto-aim lock. In other views it
    /// toggles the sniper scope, and only when the active weapon is a sniper.
    /// </summary>
    private void HandleFire2Input()
    {
        if (InputController.GetAxis(InputAxis.Fire2) != 0)
        {
            if (!fire2Pressed)
            {
                fire2Pressed = true;

                if (ViewModeManager.ActiveMode == (int)ViewModeManager.ViewModeType.ThirdPersonView || ViewModeManager.ActiveMode == (int)ViewModeManager.ViewModeType.VehicleView)
                {
                    if (AutoAimHandler.TargetAquired)
                    {
                        AutoAimHandler.ReleaseTarget(false);
                    }
                    else
                    {
                        AutoAimHandler.AcquireTarget(!ThirdPersonUserControl.PreventTargetLock);
                    }
                }
                else
                {
                    // Toggle Sniper Scope
                    if (FPSWeaponsController.ActiveWeaponAttributes.type == FPSWeaponsController.WeaponType.Sniper)
                    {
                        if (!SniperScope.Active)
                        {
                            SniperScope.Show();
                        }
                        else
                        {
                            SniperScope.Hide();
                        }
                    }
                }
            }
        }
        else
        {
            if (fire2Pressed)
            {
                fire2Pressed = false;

            }
        }
    }

    private void HandleEnterCoverInput()
    {
        if (InputController.GetAxis(InputAxis.Enter_Cover) != 0)
        {
            if (!enterCoverPressed)
            {
                enterCoverPressed = true;

                OnCoverPressed();
            }
        }
        else
        {
            enterCoverPressed = false;
        }
    }

    /// <summary>
    /// Ignored while the scope is shown. Otherwise it cycles the weapon once per scroll burst,
    /// forward for a positive delta, until the wheel reads zero again.
    /// </summary>
    private void HandleMouseScrollWheelInput()
    {
        if (!SniperScope.Active)
        {
            float delta = InputController.GetAxis(InputAxis.Mouse_ScrollWheel);
            if (delta != 0)
            {
                if (!mouseScrollWheel)
                {
                    mouseScrollWheel = true;

                    ThirdPersonPlayerController.WeaponsController.CycleWeapon(delta > 0);
                }
            }
            else
            {
                mouseScrollWheel = false;
            }
        }
    }

    private void OnStartMissionPressed()
    {
        // -1 means no mission trigger is currently active.
        if (MissionStarter.MissionTriggered != -1)
        {
            MissionsManager.StartMission(MissionStarter.MissionTriggered);
        }
    }

    /// <summary>
    /// Every 0.16 s, shows the melee button if a detected hit has a living HealthHandler under its
    /// root within MathfUtils.ChebyshevDistance 2. While an action runs, the scan is skipped and
    /// the button hidden.
    /// </summary>
    private void UpdatePossiblePunchs()
    {
        updatePunchElapsed += Time.deltaTime;

        if (updatePunchElapsed >= updatePunchInteval)
        {
            // Resetting to 0 instead of subtracting drops the overshoot, so scans are at least
            // 0.16 s apart.
            updatePunchElapsed = 0;

            bool hasPossibleTargets = false;

            if (!actionRunning)
            {
                int length = PunchableDetector.Hits.Count;
                for (int i = length - 1; i > -1; i--)
                {
                    if (PunchableDetector.Hits[i] != null)
                    {
                        // The HealthHandler is searched from the hit's root down, so a hit on any
                        // child collider counts for the whole character.
                        HealthHandler h = PunchableDetector.Hits[i].transform.root.GetComponentInChildren<HealthHandler>();

                        if (h != null && PunchableDetector.Hits[i].transform.root.GetComponentInChildren<HealthHandler>().IsAlive)
                        {
                            if (MathfUtils.ChebyshevDistance(PunchableDetector.Hits[i].transform.position, transform.position) < 2f)
                            {
                                hasPossibleTargets = true;
                            }
                        }

                    }
                }
            }

            if (hasPossibleTargets)
            {
                CanvasController.ShowMeleeButton();
            }
            else
            {
                CanvasController.HideMeleeButton();
            }

        }
    }

    /// <summary>
    /// Looks for a hit within distance 2 that carries an AnimationActionsController, or has a
    /// PedestrianActionsController on itself or a parent, and that is alive. It then starts one
    /// takedown: an uppercut when the player and target face each other, a stealth kill otherwise.
    /// Each takedown freezes the player, teleports them beside the target, locks input axes,
    /// switches to a scripted camera and sets actionRunning, and OnActionEnded undoes this.
    /// </summary>
    public void OnMeleePressed()
    {
        if (actionRunning) 
        {
            return;
        }

        prevPos = Vector3.zero;

        // Only the first living target in reach that fits a branch is handled; every branch
        // returns straight away, so a single press starts at most one action.
        int length = PunchableDetector.Hits.Count;
        for (int i = length - 1; i > -1; i--)
        {
            if (PunchableDetector.Hits[i] != null)
            {
                if (MathfUtils.ChebyshevDistance(PunchableDetector.Hits[i].transform.position, transform.position) < 2f)
                {
                    targetsActions = PunchableDetector.Hits[i].GetComponent<AnimationActionsController>();
                    if (targetsActions != null)
                    {
                        // A negative dot of the two forwards means they face each other. Player
                        // (0,0,1) and target (0,0,-1) give -1 and the uppercut; the same or
                        // perpendicular facing (1 or 0) falls to the stealth branch.
                        if (Vector3.Dot(transform.forward, PunchableDetector.Hits[i].transform.forward) < 0) // check if the attack is front
                        {
                            if (targetsActions.GetComponentInChildren<HealthHandler>().IsAlive)
                            {
                                active = false;

                                m_Character.m_Rigidbody.velocity = Vector3.zero;

                                m_Character.active = false;

                                prevPos = transform.position;
                                // Puts the player one unit in front of the target along the
                                // target's forward, then turns them to face it.
                                transform.position = PunchableDetector.Hits[i].transform.position + PunchableDetector.Hits[i].transform.forward;
                                transform.rotation = Quaternion.LookRotation(PunchableDetector.Hits[i].transform.position - transform.position);

                                AutoAimHandler.ReleaseTarget(false);

                                actionsController.StopAction();

                                GetComponent<HealthHandler>().Invincible = true;

                                // The uppercut calls OnMeleeActionEvent at its 0.4 time event and
                                // OnActionEnded when it finishes.
                                actionsController.StartAction(AnimationActionsController.Actions.Uppercut, 0.4f, new AnimationActionsController.OnTimeEvent(OnMeleeActionEvent), new AnimationActionsController.OnActionEnded(OnActionEnded), true);

                                prevMode = ViewModeManager.ActiveMode;

                                // prevMode never keeps VehicleView, because the takedown uses that
                                // mode as its camera. Restoring then lands in third person.
                                if (prevMode == (int)ViewModeManager.ViewModeType.VehicleView)
                                {
                                    prevMode = (int)ViewModeManager.ViewModeType.ThirdPersonView;
                                }

                                InputController.LockAllAxis = true;

                                ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.VehicleView);

                                // The target's animator is rebound and its movement parameters
                                // zeroed so it stands still. It stays paused until
                                // OnMeleeActionEvent plays the reaction.
                                targetsActions.animator.Rebind();
                                targetsActions.animator.SetFloat(hashForward, 0);
                                targetsActions.animator.SetFloat(hashLateral, 0);
                                targetsActions.Pause();

                                actionRunning = true;

                                GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians();

                                NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.PunchOnTheFace);

                                return;
                            }
                        }
                        else // stealth
                        {
                            if (targetsActions.GetComponentInChildren<HealthHandler>().IsAlive)
                            {
                                active = false;

                                m_Character.m_Rigidbody.velocity = Vector3.zero;

                                m_Character.active = false;

                                prevPos = transform.position;
                                // Puts the player 1.75 units behind the target and faces it, then
                                // shifts them 0.05 along the target's right after the rotation is
                                // set.
                                transform.position = PunchableDetector.Hits[i].transform.position - PunchableDetector.Hits[i].transform.forward * 1.75f;
                                transform.rotation = Quaternion.LookRotation(PunchableDetector.Hits[i].transform.position - transform.position);
                                transform.position += (PunchableDetector.Hits[i].transform.right * 0.05f); // move to back adjustment

                                AutoAimHandler.ReleaseTarget(false);

                                actionsController.StopAction();

                                actionsController.StartAction(AnimationActionsController.Actions.StealthKill, new AnimationActionsController.OnActionEnded(OnActionEnded), true);

                                prevMode = ViewModeManager.ActiveMode;

                                if (prevMode == (int)ViewModeManager.ViewModeType.VehicleView)
                                {
                                    prevMode = (int)ViewModeManager.ViewModeType.ThirdPersonView;
                                }

                                InputController.LockAllAxis = true;

                                ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.StealthKillCam);

                                targetsActions.StopAction();
                                
                                targetsActions.animator.Rebind();
                                targetsActions.animator.SetFloat(hashForward, 0);
                                targetsActions.animator.SetFloat(hashLateral, 0);

                                // The victim's animation calls KillVictim at its 0.7 time event.
                                targetsActions.StartAction(AnimationActionsController.Actions.StealthKillVictim, 0.7f, new AnimationActionsController.OnTimeEvent(KillVictim), true);

                                actionRunning = true;

                                GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians();

                                NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.PunchOnTheFace);

                                return;
                            }
                        }
                    }
                    else
                    {
                        // A hit without an AnimationActionsController falls back to a
                        // PedestrianActionsController on the hit or on one of its parents.
                        PedestriatargetsActions = PunchableDetector.Hits[i].GetComponentInParent<PedestrianActionsController>();
                        if (PedestriatargetsActions != null)
                        {
                            if (Vector3.Dot(transform.forward, PunchableDetector.Hits[i].transform.forward) < 0) // check if the attack is front
                            {
                                if (PedestriatargetsActions.healthHandler.IsAlive)
                                {
                                    active = false;

                                    m_Character.m_Rigidbody.velocity = Vector3.zero;

                                    m_Character.active = false;

                                    prevPos = transform.position;
                                    transform.position = PunchableDetector.Hits[i].transform.position + PunchableDetector.Hits[i].transform.forward;
                                    transform.rotation = Quaternion.LookRotation(PunchableDetector.Hits[i].transform.position - transform.position);

                                    AutoAimHandler.ReleaseTarget(false);

                                    actionsController.StopAction();

                                    GetComponent<HealthHandler>().Invincible = true;

                                    // Same as the first uppercut, but the time event calls the
                                    // pedestrian version of the hit.
                                    actionsController.StartAction(AnimationActionsController.Actions.Uppercut, 0.4f, new AnimationActionsController.OnTimeEvent(OnMeleeActionEventOnPedestrian), new AnimationActionsController.OnActionEnded(OnActionEnded), true);

                                    prevMode = ViewModeManager.ActiveMode;

                                    if (prevMode == (int)ViewModeManager.ViewModeType.VehicleView)
                                    {
                                        prevMode = (int)ViewModeManager.ViewModeType.ThirdPersonView;
                                    }

                                    InputController.LockAllAxis = true;

                                    ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.VehicleView);

                                    actionRunning = true;

                                    GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians();

                                    NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.PunchOnTheFace);

                                    return;
                                }
                            }
                            else // stealth pedestrian
                            {
                                if (PedestriatargetsActions.healthHandler.IsAlive)
                                {
                                    active = false;

                                    m_Character.m_Rigidbody.velocity = Vector3.zero;

                                    m_Character.active = false;

                                    prevPos = transform.position;
                                    transform.position = PunchableDetector.Hits[i].transform.position - PunchableDetector.Hits[i].transform.forward * 1.75f;
                                    transform.rotation = Quaternion.LookRotation(PunchableDetector.Hits[i].transform.position - transform.position);
                                    transform.position += (PunchableDetector.Hits[i].transform.right * 0.05f);

                                    AutoAimHandler.ReleaseTarget(false);

                                    actionsController.StopAction();

                                    GetComponent<HealthHandler>().Invincible = true;

                                    actionsController.StartAction(AnimationActionsController.Actions.StealthKill, new AnimationActionsController.OnActionEnded(OnActionEnded), true);
                                    
                                    // scare other pedestrians
                                    GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians();

                                    PedestriatargetsActions.StartAction(PedestrianActionsController.PedestrianActions.StealthKillVictim, 0f);

                                    prevMode = ViewModeManager.ActiveMode;

                                    if (prevMode == (int)ViewModeManager.ViewModeType.VehicleView)
                                    {
                                        prevMode = (int)ViewModeManager.ViewModeType.ThirdPersonView;
                                    }

                                    InputController.LockAllAxis = true;

                                    ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.StealthKillCam);

                                    // The victim's pool object is disabled, and damage lands 4.5 s
                                    // later through DoDamageOnPedestrian instead of through a time
                                    // event.
                                    PedestriatargetsActions.GetComponent<PedestrianPoolObject>().enabled = false;

                                    StartCoroutine(DoDamageOnPedestrian(wait4dot5));

                                    actionRunning = true;

                                    NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.PunchOnTheFace);

                                    return;
                                }
                            }
                            

                        }
                        
                    }
                }
            }
        }

        // Reached only when no branch returned. It plays a missed punch without OnActionEnded,
        // which is fine because nothing was locked.
        actionsController.StartAction(AnimationActionsController.Actions.MissedPunch, true);
    }

    /// <summary>
    /// Deals a 1000-power hit through the target's own HealthHandler. It is skipped if no target is
    /// stored.
    /// </summary>
    private void KillVictim()
    {
        if (targetsActions != null)
        {
            DamageSource source = new DamageSource();
            source.power = 1000;
            targetsActions.GetComponent<HealthHandler>().TakeDamage(source);
        }
    }

    /// <summary>
    /// Routes the first Fire1 press. C4 is placed in any view, and first person fires or throws
    /// directly. In other views, a first press with no target only acquires one, and firing needs
    /// another press once the pointer is on the target.
    /// </summary>
    private void OnShootPressed()
    {
        // when using C4
        if (FPSWeaponsController.ActiveWeaponAttributes.type == FPSWeaponsController.WeaponType.Deployable)
        {
            OnC4Deployed();
            return;
        }

        // no auto aim
        if (ViewModeManager.ActiveMode == (int)ViewModeManager.ViewModeType.FirstPersonView)
        {
            if (FPSWeaponsController.ActiveWeaponAttributes.type == FPSWeaponsController.WeaponType.Thrown)
            {
                OnMolotovThrown();
            }
            else
            {
                ThirdPersonPlayerController.WeaponsController.StartShooting();
            }
        }
        // Auto Aim
        else if (AutoAimHandler.TargetAquired)
        {
            // Presses made while a target is locked but the pointer is off it do nothing.
            if (AutoAimHandler.IsPointerOnTarget(true))
            {
                if (inCover)
                {
                    // In cover, Fire1 toggles emerging to aim, and OnAnimatorMove fires once fully
                    // out.
                    OnAimPressed();
                }
                else
                {
                    if (FPSWeaponsController.ActiveWeaponAttributes.type == FPSWeaponsController.WeaponType.Thrown)
                    {
                        OnMolotovThrown();
                    }
                    else
                    {
                        if (FPSWeaponsController.ActiveWeaponAttributes.type == FPSWeaponsController.WeaponType.Melee)
                        {
                            // A melee weapon plays the axe swing and still calls StartShooting.
                            actionsController.StartAction(AnimationActionsController.Actions.AxeSwing, true);
                        }
                        ThirdPersonPlayerController.WeaponsController.StartShooting();
                    }
                }
            }
        }
        else
        {
            AutoAimHandler.AcquireTarget(!ThirdPersonUserControl.PreventTargetLock);
        }
    }

    private void OnShootReleased()
    {
        if (ViewModeManager.ActiveMode == (int)ViewModeManager.ViewModeType.FirstPersonView)
        {
            ThirdPersonPlayerController.WeaponsController.StopShooting();
        }
        else
        {
            // Releasing Fire1 while aiming from cover calls OnAimPressed, which, with inAim true,
            // drops the aim and clears cover emerge.
            if (inCover && inAim)
            {
                OnAimPressed();
            }
            ThirdPersonPlayerController.WeaponsController.StopShooting();
        }
    }

    /// <summary>
    /// Uppercut time event: the target plays the hit reaction, is paused and takes 250 power.
    /// </summary>
    public void OnMeleeActionEvent()
    {
        targetsActions.StartAction(AnimationActionsController.Actions.UppercutTaken, false);
        targetsActions.Pause();

        DamageSource source = new DamageSource();
        source.power = 250;

        targetsActions.GetComponentInChildren<HealthHandler>().TakeDamage(source);
    }

    public void OnMeleeActionEventOnPedestrian()
    {
        PedestriatargetsActions.StartAction(PedestrianActionsController.PedestrianActions.UppercutVictim, 0f);

        DamageSource source = new DamageSource();
        source.power = 250;

        // Integer Random.Range excludes 3, so 0, 1 and 2 are equally likely. One time in three the
        // 250 hit lands at once; otherwise it lands 0.5 s later.
        if (UnityEngine.Random.Range(0, 3) == 2)
        {
            PedestriatargetsActions.healthHandler.TakeDamage(source);
        }
        else
        {
            StartCoroutine(DoDamageOnPedestrian(wait05));
        }
    }

    /// <summary>
    /// The target is read from PedestriatargetsActions after the wait, so the hit goes to whichever
    /// pedestrian the field holds at that moment.
    /// </summary>
    private IEnumerator DoDamageOnPedestrian(WaitForSeconds delay)
    {
        yield return delay;

        DamageSource damage = new DamageSource();
        damage.power = 250;

        PedestriatargetsActions.healthHandler.TakeDamage(damage);
    }

    /// <summary>
    /// Ends a takedown. It moves the player back to the spot saved before the teleport, clears
    /// invincibility, scares pedestrians again, re-enables control and movement, restores prevMode
    /// and unlocks the input axes.
    /// </summary>
    public void OnActionEnded()
    {
        if (prevPos != Vector3.zero)
        {
            transform.position = prevPos;
        }

        GetComponent<HealthHandler>().Invincible = false;

        GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians();

        actionRunning = false;
        active = true;
        m_Character.active = true;
        ViewModeManager.ChangeMode(prevMode);

        InputController.LockAllAxis = false;
    }

    /// <summary>
    /// Toggles emerging from cover to aim; outside cover it does nothing. Emerging also raises the
    /// internal combat flag and restarts its timeout.
    /// </summary>
    private void OnAimPressed()
    {
        if (inCover)
        {
            if (inAim)
            {
                inAim = false;
                m_Character.m_Animator.SetBool(hashCoverEmerge, false);
                m_toggleCombat = false;
            }
            else
            {
                // do not aim in wrong corner
                if (coverCorner == 0)
                {
                    return;
                }

                m_Character.m_Animator.SetBool(hashCoverEmerge, true);
                m_toggleCombat = true;
                untoggleCombatElapsed = 0;
                inAim = true;
            }
        }
    }

    public bool InCover
    {
        get
        {
            return inCover;
        }
    }

    /// <summary>
    /// The cover button toggles. Inside cover it runs the exit steps; outside it tries
    /// NewEnterCover.
    /// </summary>
    private void OnCoverPressed()
    {
        if (inCover)
        {
            // Snaps the blended side value to +1 or -1 so the side parameter is left at a full
            // value. Mathf.Sign maps 0 to +1.
            m_Character.m_Animator.SetFloat(hashCoverSide, Mathf.Sign(m_Character.m_Animator.GetFloat(hashCoverSide)));

            m_Character.m_Animator.SetBool(hashInCover, false);
            m_Character.m_Animator.SetBool(hashCrouch, false);
            m_Character.m_Animator.SetBool(hashCoverEmerge, false);

            ThirdPersonView.UseInput = true;

            AutoAimHandler.ReleaseTarget(false);

            OnAnimatorExitCover();

            // Movement and input freeze for 1 s. inCover is cleared below before the wait ends, so
            // RestoreMovement then unlocks the camera.
            LockMovement(new WaitForSeconds(1f));

            camDesiredPos = camTargetOrigin;

            inCover = false;
        }
        else
        {
            NewEnterCover();
        }
    }

    // UpdatePossibleCover
    private void UpdatePossibleCover()
    {
        int newClosestCover = -1;

        if (!inCover)
        {
            updatePossibleCoverElapsed += Time.deltaTime;

            if (updatePossibleCoverElapsed >= updatePossibleCoverQualityInterval)
            {
                updatePossibleCoverElapsed = 0;

                Ray ray = new Ray(transform.position + Vector3.up * 1f, m_Cam.forward);

                RaycastHit RayHit;

                if (Physics.Raycast(ray, out RayHit, fairCoverDistance * 2, coverLayerMask))
                {
                    CoverSurface selected = RayHit.collider.GetComponent<CoverSurface>();

                    if (selected != null)
                    {
                        newClosestCover = selected.FindClosestPosition();

                        if (newClosestCover != -1)
                        {
                            CoverHUDDisplay.Show(selected.positions[newClosestCover], selected.mode);

                            Vector3 coverPosition = Vector3.zero;

                            if (selected.mode == CoverSurface.Mode.Static)
                            {
                                coverPosition = selected.positions[newClosestCover].position;
                            }
                            else if (selected.mode == CoverSurface.Mode.Movable)
                            {
                                // Movable covers are measured from their reference transform
                                // rather than from the stored position.
                                coverPosition = selected.positions[newClosestCover].referenceTransform.position;
                            }

                            if (MathfUtils.ManhattanDistance(coverPosition, transform.position) < fairCoverDistance * .5f)
                            {
                                CanvasController.ShowCoverButton();
                            }
                            else
                            {
                                CanvasController.HideCoverButton();
                            }

                            // Returning here skips the hide calls below, which run only when the
                            // ray missed or no position was found.
                            return;
                        }
                    }
                }

                CoverHUDDisplay.Hide();
                CanvasController.HideCoverButton();

            }
        }
        else
        {
            // In cover, the HUD is hidden every frame.
            CoverHUDDisplay.Hide();
        }
    }

    /// <summary>
    /// Casts only 2 units along the camera's forward, so the player must look at nearby cover. The
    /// closest evaluated position must be within 4 units; then the player snaps 0.25 back from it
    /// at their own height and faces its forward. The animator enters cover, layers 1 and 2 drop to
    /// 0, movement locks for 0.5 s and the camera is locked.
    /// </summary>
    private void NewEnterCover()
    {
        Ray ray = new Ray(transform.position + Vector3.up * 1f, m_Cam.forward);

        RaycastHit RayHit;

        if (Physics.Raycast(ray, out RayHit, fairCoverDistance * 0.5f, coverLayerMask))
        {
            CoverSurface selected = RayHit.collider.GetComponent<CoverSurface>();

            if (selected != null)
            {
                if (selected.mode == CoverSurface.Mode.Static)
                {
                    selected.EvaluateStaticPositions();
                    CoverPosition closestPos = selected.ClosestPointToTarget;

                    if (closestPos.targetDistance <= fairCoverDistance)
                    {
                        currentCover = selected;

                        // We set a new CoverPosition struct with calculated dynamic surface before anything
                        newCurrentCover = closestPos;

                        // mount ideal pos to start snap motion then
                        idealPos = newCurrentCover.position - newCurrentCover.forward * 0.25f;
                        idealPos.y = transform.position.y;

                        idealDir = newCurrentCover.forward;

                        m_Character.m_Animator.SetFloat(hashCoverSide, newCurrentCover.side);

                        transform.position = idealPos;
                        transform.rotation = Quaternion.LookRotation(idealDir);

                        idealRot = transform.rotation;

                        m_Character.m_Animator.SetBool(hashInCover, true);
                        m_Character.m_Animator.SetBool(hashInCombat, true);
                        m_Character.m_Animator.SetFloat(hashLateral, 0f);

                        OnAnimatorEnterCover();

                        LockMovement(new WaitForSeconds(.5f));

                        coverCorner = newCurrentCover.side;

                        inCover = true;

                        // Switching to third person before LockCamera makes it record
                        // wasFirstPerson as false, so leaving this cover will not return to first
                        // person.
                        if (AutoAimHandler.TargetAquired)
                        {
                            ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.ThirdPersonView);
                        }

                        LockCamera();
                    }
                }
                else if (selected.mode == CoverSurface.Mode.Movable)
                {
                    // A moving cover is refused here. Update also forces an exit as soon as the
                    // cover moves.
                    if (selected.isMoving)
                    {
                        return;
                    }

                    selected.EvaluateMovablePositions();
                    CoverPosition closestPos = selected.ClosestPointToTarget;

                    if (closestPos.targetDistance <= fairCoverDistance)
                    {
                        currentCover = selected;

                        newCurrentCover = closestPos;

                        Vector3 forward = newCurrentCover.referenceTransform.forward;

                        // mount ideal pos to start snap motion then
                        idealPos = newCurrentCover.referenceTransform.position - forward * 0.25f;
                        idealPos.y = transform.position.y;

                        idealDir = forward;

                        // Movable cover also crouches, and the exit path clears that again.
                        m_Character.m_Animator.SetBool(hashCrouch, true);
                        m_Character.m_Animator.SetFloat(hashCoverSide, newCurrentCover.side);

                        transform.position = idealPos;
                        transform.rotation = Quaternion.LookRotation(idealDir);

                        idealRot = transform.rotation;

                        m_Character.m_Animator.SetBool(hashInCover, true);
                        m_Character.m_Animator.SetBool(hashInCombat, true); 
 
                        OnAnimatorEnterCover();

                        LockMovement(new WaitForSeconds(.5f));
                        
                        coverCorner = newCurrentCover.side;

                        inCover = true;

                        if (AutoAimHandler.TargetAquired)
                        {
                            ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.ThirdPersonView);
                        }

                        LockCamera();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Public exit that acts only in cover and runs the same path as the cover button.
    /// </summary>
    public void ForceLeaveCover()
    {
        if (inCover)
        {
            OnCoverPressed();
        }
    }

    /// <summary>
    /// Drops upper layers 1 and 2 to 0; in cover, OnAnimatorMove then drives layer 1 from the aim
    /// curve.
    /// </summary>
    private void OnAnimatorEnterCover()
    {
        m_Character.m_Animator.SetLayerWeight(1, 0f);
        m_Character.m_Animator.SetLayerWeight(2, 0f);
    }

    /// <summary>
    /// Restores both upper layers to full weight on leaving cover or on death.
    /// </summary>
    private void OnAnimatorExitCover()
    {
        m_Character.m_Animator.SetLayerWeight(1, 1f);
        m_Character.m_Animator.SetLayerWeight(2, 1f);
    }



    /// <summary>
    /// Freezes the character and physics, drops button input and flags InCoverAnimation, then
    /// starts RestoreMovement. Overlapping calls each start their own coroutine, and the first one
    /// to finish restores movement.
    /// </summary>
    private void LockMovement(WaitForSeconds time)
    {
        m_Character.active = false;
        m_Character.m_Rigidbody.isKinematic = true;

        lockInputs = true;

        InCoverAnimation = true;

        StartCoroutine(RestoreMovement(time));
    }

    private IEnumerator RestoreMovement(WaitForSeconds wait)
    {
        yield return wait;

        m_Character.active = true;
        m_Character.m_Rigidbody.isKinematic = false;

        lockInputs = false;

        InCoverAnimation = false;

        // The camera is unlocked only after leaving cover. After entering, it stays locked until
        // the exit's restore.
        if (!inCover)
        {
            UnlockCamera();
        }
    }

    /// <summary>
    /// Runs the cover-exit steps whether or not the player is in cover, and also clears combat and
    /// fall speed. It then locks the camera, freezes movement for 1 s, stops firing, shows the
    /// game-over panel and raises the game manager's death event if it has subscribers.
    /// </summary>
    public void OnPlayerDeath()
    {
        GTA2GameManager.instance.canvasController.scaleUI.StartScale(true);

        // LockFall is set back to false in Respawn.
        GetComponent<ThirdPersonCharacter>().LockFall = true;

        SniperScope.Hide();

        LockCamera();
        
        m_Character.m_Animator.SetFloat(hashCoverSide, Mathf.Sign(m_Character.m_Animator.GetFloat(hashCoverSide)));

        m_Character.m_Animator.SetBool(hashInCover, false);
        m_Character.m_Animator.SetBool(hashCrouch, false);
        m_Character.m_Animator.SetBool(hashCoverEmerge, false);
        m_Character.m_Animator.SetBool(hashInCombat, false);

        m_Character.m_Animator.SetFloat(hashFallSpeed, 0f);

        OnAnimatorExitCover();

        LockMovement(new WaitForSeconds(1f));

        camDesiredPos = camTargetOrigin;

        inCover = false;

        ThirdPersonView.UseInput = true;

        ThirdPersonPlayerController.WeaponsController.StopShooting();

        GTA2GameManager.instance.canvasController.GameOverPanel.SetActive(true);

        if (GTA2GameManager.OnPlayerDeath != null)
        {
            GTA2GameManager.OnPlayerDeath();
        }
    }

    /// <summary>
    /// Undoes OnPlayerDeath. It hides the panel, zeroes velocity, moves to the stored spawn pose,
    /// clears the target, nearby-car and punchable-hit lists, stops any action, renews health,
    /// lowers notoriety, refreshes the health bar, unlocks the camera and returns to the
    /// UserControlled state.
    /// </summary>
    public void Respawn()
    {
        GTA2GameManager.instance.canvasController.GameOverPanel.SetActive(false);

        GetComponent<ThirdPersonCharacter>().m_Animator.SetFloat(hashFallSpeed, 0f);

        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        transform.position = GTA2GameManager.SpawnPosition;
        transform.rotation = GTA2GameManager.SpawnRotation;

        AutoAimHandler.CollidersQuery.Clear();

        GTA2GameManager.instance.nearestCar.NearestCars.Clear();

        PunchableDetector.Hits.Clear();

        actionsController.StopAction();

        healthHandler.Renew();

        NotorietyManager.ReduceNotoriety(100000);

        PlayerHealthBar.UpdateHealth(healthHandler.currentHealth / healthHandler.maxHealth, healthHandler.currentArmor / healthHandler.maxArmor);

        UnlockCamera();

        GetComponent<AIStateMachine>().ChangeState((int)PlayerAIStates.UserControlled);

        // Scales the UI back only if it is still in its scaled state.
        if (GTA2GameManager.instance.canvasController.scaleUI.State)
        {
            GTA2GameManager.instance.canvasController.scaleUI.StartScale(false);
        }

        GetComponent<ThirdPersonCharacter>().LockFall = false;

        ThirdPersonView.ResetCam();
    }


    // Fixed update is called in sync with physics
    private void FixedUpdate()
    {
        // Skipped entirely while active is false, as during takedowns; in that case m_Jump also
        // stays latched.
        if (active)
        {
            // read inputs
            float h = InputController.GetAxis(InputAxis.Horizontal);
            float v = InputController.GetAxis(InputAxis.Vertical);

            bool crouch = InputController.GetAxis(InputAxis.Crouch) != 0;

            // Combat stance comes from the external toggle, the internal aim-timeout flag or a
            // locked target.
            bool inCombat = toggleCombat || m_toggleCombat || AutoAimHandler.TargetAquired;

            // WeaponVisible is written only when the combat state changes. The deployable and
            // thrown overrides below are reapplied every step.
            if (inCombat != inCombatCache)
            {
                ThirdPersonWeaponsController.WeaponVisible = inCombat;
                inCombatCache = inCombat;
            }

            if (FPSWeaponsController.ActiveWeaponAttributes.type == FPSWeaponsController.WeaponType.Deployable)
            {
                ThirdPersonWeaponsController.WeaponVisible = true;
            }
            else if (FPSWeaponsController.ActiveWeaponAttributes.type == FPSWeaponsController.WeaponType.Thrown)
            {
                // A thrown weapon stays hidden for 0.4 s after a molotov spawns.
                ThirdPersonWeaponsController.WeaponVisible = !weaponThrown;
            }

            // calculate move direction to pass to character
            if (m_Cam != null)
            {
                // calculate camera relative direction to move:
                m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
                m_Move = v * m_CamForward + h * m_Cam.right;
            }
            else
            {
                // we use world-relative directions in the case of no main camera
                m_Move = v * Vector3.forward + h * Vector3.right;
            }

            // In cover, neither Move nor Swim is called, so the player stays where the cover snap
            // placed them.
            if (!inCover)
            {
                // HANDLE SKYDIVE BUTTON
                if (m_Character.m_IsGrounded || isSwimming)
                {
                    // The parachute button is disabled on the ground or in water; nothing here
                    // enables it.
                    if (GTA2GameManager.instance.canvasController.ParachuteBtn.enabled)
                    {
                        GTA2GameManager.instance.canvasController.ParachuteBtn.enabled = false;
                    }
                }

                if (!isSwimming)
                {
                    // pass all parameters to the character control script
                    m_Character.Move(m_Move, Quaternion.AngleAxis(FPSWeaponsController.ActiveWeaponAttributes.yRotationOffset, Vector3.up) * m_CamForward, crouch, m_Jump, inCombat);

                    // HANDLE JUMP BUTTON
                    if (!m_Character.m_IsGrounded)
                    {
                        if (GTA2GameManager.instance.canvasController.JumpBtn.enabled)
                        {
                            GTA2GameManager.instance.canvasController.JumpBtn.enabled = false;
                        }
                    }
                    else if (!GTA2GameManager.instance.canvasController.JumpBtn.enabled)
                    {
                        GTA2GameManager.instance.canvasController.JumpBtn.enabled = true;
                    }
                }
                else
                {
                    Swim(v, h);
                }
            }

            m_Jump = false;
        }
    }

    /// <summary>
    /// Input pushed straight right relative to the body becomes local (1,0,0), giving turn amount
    /// atan2(1,0) = π/2. Velocity is that direction back in world space times 5, so full diagonal
    /// input (length about 1.41) swims at about 7.07 and no input stops the body.
    /// </summary>
    private void Swim(float v, float h)
    {
        if (m_Cam != null)
        {
            // calculate camera relative direction to move:
            m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
            m_Move = v * m_CamForward + h * m_Cam.right;
        }
        else
        {
            // we use world-relative directions in the case of no main camera
            m_Move = v * Vector3.forward + h * Vector3.right;
        }

        // convert the world relative moveInput vector into a local-relative
        // turn amount and forward amount required to head in the desired
        // direction.
        m_Move = transform.InverseTransformDirection(m_Move);

        // project the desired movement direction onto the ground plane
        m_Move = Vector3.ProjectOnPlane(m_Move, Vector3.up);

        // calculate local-relative direction 
        m_Character.m_TurnAmount = Mathf.Atan2(m_Move.x, m_Move.z);

        m_Character.ForceExtraTurnRotation();

        rigidbody.velocity = transform.TransformDirection(m_Move) * swimSpeed;
    }

    // deployable weapons
    public void OnC4Deployed()
    {
        // max 5 c4s
        if (RemoteControlC4.SpawnedC4List.Count < 5)
        {
            // PlaceC4 calls InstantiateC4 at its 0.65 time event. With 5 or more charges placed,
            // the press does nothing.
            actionsController.StartAction(AnimationActionsController.Actions.PlaceC4, 0.65f, new AnimationActionsController.OnTimeEvent(InstantiateC4), true);
        }
    }

    // method invoked in the time event of the animation
    public void InstantiateC4()
    {
        // The pool may return null, in which case nothing is placed or reported.
        temp = PoolingManager.Instantiate(PooledObjectType.C4);
        if (temp != null)
        {
            temp.transform.position = weaponContainer.transform.position;
            temp.transform.rotation = transform.rotation;

            FPSWeaponsController.InvokeOnShotFired();
        }
    }

    /// <summary>
    /// Turns smoothly toward the flattened camera forward, passing 0.7 to SmoothRotation, and plays
    /// the throw, which spawns the molotov at its 0.582 time event.
    /// </summary>
    public void OnMolotovThrown()
    {
        Vector3 forward = ViewModeManager.MainCameraTransform.forward;
        forward.y = 0;

        smoothRot.RotateTowards(Quaternion.LookRotation(forward), 0.7F);

        actionsController.StartAction(AnimationActionsController.Actions.ThrowGrenade, 0.582f, new AnimationActionsController.OnTimeEvent(InstantiateMolotov), true);
    }

    public void InstantiateMolotov()
    {
        temp = PoolingManager.Instantiate(PooledObjectType.Molotov);
        if (temp != null)
        {
            weaponThrown = true;

            temp.transform.position = weaponContainer.transform.position;
            // The projectile takes the full camera rotation, including pitch, while the body
            // turned only on the flat plane.
            temp.transform.rotation = ViewModeManager.MainCameraTransform.rotation;

            StartCoroutine(DrawThrowableWeapon(new WaitForSeconds(0.4f)));

            // Update UI, use this method to update values every time a shot is fired
            FPSWeaponsController.InvokeOnShotFired();
        }
    }

    private IEnumerator DrawThrowableWeapon(WaitForSeconds wait)
    {
        yield return wait;

        weaponThrown = false;
    }


    /// <summary>
    /// Handler for the game manager's grenade event. It plays the same throw as the molotov but
    /// spawns a grenade.
    /// </summary>
    public void OnGrenadeThrown()
    {
        Vector3 forward = ViewModeManager.MainCameraTransform.forward;
        forward.y = 0;

        smoothRot.RotateTowards(Quaternion.LookRotation(forward), 0.7F);

        actionsController.StartAction(AnimationActionsController.Actions.ThrowGrenade, 0.582f, new AnimationActionsController.OnTimeEvent(InstantiateGrenade), true);
    }

    public void InstantiateGrenade()
    {
        temp = PoolingManager.Instantiate(PooledObjectType.Grenade);
        if (temp != null)
        {
            temp.transform.position = weaponContainer.transform.position;
            temp.transform.rotation = ViewModeManager.MainCameraTransform.rotation;
        } 
    }

    private bool ValidateCollider(Collider c)
    {
        // Rejects the player's own colliders by comparing HealthHandler instances.
        if (c.GetComponent<HealthHandler>() == healthHandler)
        {
            return false;
        }

        if (NotorietyManager.GetNotorietyLevel() > 0 && c.GetComponent<PoliceBehaviour>() != null && c.GetComponent<EnemyController>() != null && c.GetComponent<AIPoliceCar>() != null)
        {
            return false;
        }

        return true;
    }
}
