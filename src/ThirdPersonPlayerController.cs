/*
 * Tracks the active player object and exposes it through statics backed by one instance, together
 * with its animator, user control, the weapons controller and the view mode manager. Update
 * re-finds the player whenever it is missing or inactive. Assigning Player caches its components,
 * points the view manager at it, reapplies the camera mode and syncs the weapon animation. A
 * camera input press cycles view modes once per press.
 */
using UnityEngine;

public class ThirdPersonPlayerController : MonoBehaviour
{
    [System.Serializable]
    public struct ThirdPersonWeaponAnimation
    {
        /// <summary>
        /// The value sent to the animator for the weapon whose SelectedWeapon index matches this
        /// entry's position.
        /// </summary>
        public int thirdPersonIndex;
    }

    [SerializeField] private ThirdPersonWeaponAnimation[] thirdPersonWeaponIndexes;

    public FPSWeaponsController weaponsController;

    public static FPSWeaponsController WeaponsController
    {
        get { return instance.weaponsController; }
        private set { }
    }

    public ViewModeManager viewModeManager;

    public static ViewModeManager ViewModeManager
    {
        get { return instance.viewModeManager; }
        private set { }
    }

    private Animator thirdPersonAnimator;

    public static Animator ThirdPersonAnimator
    {
        get { return instance.thirdPersonAnimator; }
        private set { }
    }

    private static ThirdPersonPlayerController instance;
    private GameObject player;
    private Transform playerTransform;
    private ThirdPersonUserControl userControl;
    private int _camera = 0;

    /// <summary>
    /// Indices outside the view manager's modes are ignored; a valid index switches the mode at
    /// once.
    /// </summary>
    public int Camera
    {
        get { return _camera; }
        set
        {
            if (value >= 0 && value < ViewModeManager.viewModes.Length)
            {
                _camera = value;
                ViewModeManager.ChangeMode(_camera);
            }
        }
    }

    private int selectedWeaponHash;
    private bool cameraPressed;

    /// <summary>
    /// instance is assigned here, earlier than Awake, and every static member reads through it.
    /// </summary>
    public ThirdPersonPlayerController()
    {
        instance = this;
    }

    void Awake()
    {
        // Hashed once, so each SetInteger call skips the string lookup.
        selectedWeaponHash = Animator.StringToHash("SelectedWeapon");
    }

    void Start()
    {
        FindPlayer();
    }

    void Update()
    {
        if (player == null || !player.activeSelf)
            FindPlayer();

        handleCameraInput();
    }

    /// <summary>
    /// Ignored while the store is open. cameraPressed blocks repeats until the axis returns to 0,
    /// so holding the input cycles only once. Mode 0 turns combat toggling on.
    /// </summary>
    void handleCameraInput()
    {
        if (GTA2GameManager.instance.canvasController.StoreIsOpen) return;

        if (InputController.GetAxis(InputAxis.Camera) != 0)
        {
            if (!cameraPressed)
            {
                cameraPressed = true;

                int mode = ViewModeManager.CycleMode();
                _camera = mode;
                if (userControl != null)
                    userControl.toggleCombat = mode == 0;
            }
        }
        else
        {
            cameraPressed = false;
        }
    }

    public static GameObject Player
    {
        get { return instance.player; }
        set
        {
            instance.player = value;
            instance.playerTransform = value.GetComponent<Transform>();
            instance.thirdPersonAnimator = value.GetComponent<Animator>();
            instance.userControl = instance.player.GetComponent<ThirdPersonUserControl>();
            instance.OnPlayerChanged();
        }
    }

    public static ThirdPersonUserControl UserControl
    {
        get
        {
            return instance.userControl;
        }
    }

    public static Transform PlayerTransform
    {
        get { return instance.playerTransform; }
        private set { }
    }

    /// <summary>
    /// Picks the first active object tagged Player. With none found, player and playerTransform are
    /// cleared, and Update tries again the next frame.
    /// </summary>
    public static void FindPlayer()
    {
        GameObject[] playerObjs = GameObject.FindGameObjectsWithTag("Player");

        for (int i = 0; i < playerObjs.Length; i++)
        {
            if (playerObjs[i].activeSelf)
            {
                Player = playerObjs[i];
                return;
            }
        }

        instance.player = null;
        instance.playerTransform = null;
    }

    private void OnPlayerChanged()
    {
        ViewModeManager.Target = instance.playerTransform;

        // The current mode is reapplied only in play mode.
        if (Application.isPlaying)
            ViewModeManager.ChangeMode(Camera);

        instance.OnWeaponChanged();
    }

    public static void InvokeWeaponChanged()
    {
        instance.OnWeaponChanged();
    }

    public void OnWeaponChanged()
    {
        // An out-of-range weapon index leaves the animator value as it was. SelectedWeapon 2 with
        // an entry thirdPersonIndex of 5 sets the parameter to 5.
        if (WeaponsController.SelectedWeapon >= 0 && WeaponsController.SelectedWeapon < thirdPersonWeaponIndexes.Length)
        {
            ThirdPersonAnimator.SetInteger(selectedWeaponHash, thirdPersonWeaponIndexes[WeaponsController.SelectedWeapon].thirdPersonIndex);
        }
    }
}
