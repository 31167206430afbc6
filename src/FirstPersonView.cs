/*
 * Runs a first-person camera mode. Each late update moves the camera onto a head target, and
 * MouseLook turns the player root for yaw and the camera for pitch from InputController's mouse
 * axes, scaled by a shared static sensitivity. MouseLook keeps target rotations between frames, so
 * Init must capture the current ones whenever the transforms change, as Setup and Start do.
 * Enabling the mode locks the cursor, stops the third-person character's extra turning and shows
 * the reticle; disabling it reverses those steps.
 */
using System;
using UnityEngine;

public class FirstPersonView : MonoBehaviour, ViewModeManager.IViewMode
{
    [Serializable]
    public class MouseLook
    {
        /// <summary>
        /// Accumulated target rotations. LookRotation writes them to the transforms each call
        /// rather than reading the transforms back.
        /// </summary>
        private Quaternion m_CharacterTargetRot;
        private Quaternion m_CameraTargetRot;

        public float XSensitivity = 2f;
        public float YSensitivity = 2f;
        public bool clampVerticalRotation = true;
        public float MinimumX = -90F;
        public float MaximumX = 90F;
        public float smoothTime = 5f;
        public bool lockCursor = true;
        /// <summary>
        /// The live lock state, toggled by Escape and left click. lockCursor only decides whether
        /// that handling runs at all.
        /// </summary>
        public bool m_cursorIsLocked = true;

        public void Init(Transform character, Transform camera)
        {
            m_CharacterTargetRot = character.localRotation;
            m_CameraTargetRot = camera.localRotation;
        }

        public void LookRotation(Transform character, Transform camera, float sensitivityMod)
        {
            float yRot = InputController.GetAxis(InputAxis.Mouse_X) * XSensitivity * sensitivityMod;
            float xRot = InputController.GetAxis(InputAxis.Mouse_Y) * YSensitivity * sensitivityMod;

            // The character receives the yaw. The camera's forward is turned by the same yaw and
            // rebuilt with LookRotation, which keeps it upright against world up and removes any
            // roll.
            m_CharacterTargetRot *= Quaternion.Euler(0f, yRot, 0f);
            m_CameraTargetRot *= Quaternion.Euler(-xRot, 0f, 0f);

            Vector3 forward = m_CameraTargetRot * Vector3.forward;
            forward = Quaternion.Euler(0f, yRot, 0f) * forward;
            m_CameraTargetRot = Quaternion.LookRotation(forward);

            if (clampVerticalRotation)
            {
                // For a pure X rotation, 2·atan(x/w) gives the pitch in degrees: x = sin 15° and w
                // = cos 15° give 30. Past a limit, only the Euler X angle is replaced by that
                // limit.
                float angleX = Mathf.Rad2Deg * 2.0f * (Mathf.Atan(m_CameraTargetRot.x / m_CameraTargetRot.w));

                if (angleX < MinimumX)
                {
                    Vector3 rot = m_CameraTargetRot.eulerAngles;
                    rot.x = MinimumX;
                    m_CameraTargetRot = Quaternion.Euler(rot);
                }
                else if (angleX > MaximumX)
                {
                    Vector3 rot = m_CameraTargetRot.eulerAngles;
                    rot.x = MaximumX;
                    m_CameraTargetRot = Quaternion.Euler(rot);
                }
            }

            character.localRotation = m_CharacterTargetRot;
            camera.localRotation = m_CameraTargetRot;

            UpdateCursorLock();
        }

        /// <summary>
        /// Turning the lock off frees and shows the cursor at once. Turning it on only sets the
        /// flag; the cursor locks on the next UpdateCursorLock, which LookRotation calls.
        /// </summary>
        public void SetCursorLock(bool value)
        {
            lockCursor = value;

            if (!lockCursor)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }

        public void UpdateCursorLock()
        {
            if (lockCursor)
                InternalLockUpdate();
        }

        private void InternalLockUpdate()
        {
            // While OpenedObjects holds any entry, the cursor is left as it is.
            if (GTA2GameManager.instance.OpenedObjects.Count != 0) return;

            // Escape releases the cursor and a left-button release locks it again. The resulting
            // state is reapplied every frame.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                m_cursorIsLocked = false;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                m_cursorIsLocked = true;
            }

            if (m_cursorIsLocked)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
            else if (!m_cursorIsLocked)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }

        Quaternion ClampRotationAroundXAxis(Quaternion q)
        {
            if (q.w != 0)
            {
                q.x /= q.w;
                q.y /= q.w;
                q.z /= q.w;
                q.w = 1.0f;

                float angleX = Mathf.Rad2Deg * 2.0f * Mathf.Atan(q.x);

                angleX = Mathf.Clamp(angleX, MinimumX, MaximumX);

                q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

                return q;
            }
            return q;
        }
    }

    public MouseLook mouseLook;
    public Transform target;
    public Transform camera;
    public Transform targetRoot;

    /// <summary>
    /// Multiplies both mouse axes for every instance.
    /// </summary>
    public static float Sensitivity = 1f;

    /// <summary>
    /// Reads and writes the lock state of the instance that Awake registered.
    /// </summary>
    public static bool LockCursorStatic
    {
        get { return instance.mouseLook.m_cursorIsLocked; }
        set { instance.mouseLook.m_cursorIsLocked = value; }
    }

    private static FirstPersonView instance;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        // Falls back to the player's transform when no target was assigned.
        if (target == null)
        {
            var player = GTA2GameManager.instance.PlayerCharacter;

            if(player != null)
            {
                target = player.transform;
                mouseLook.Init(target, camera);
            }
        }
    }

    private void LateUpdate()
    {
        // Skipped while deltaTime is 0, for example at time scale 0, so no look input is applied
        // then.
        if (Time.deltaTime > 0)
        {
            if (camera != null && target != null)
            {
                camera.position = target.position;

                // The yaw goes to the player root, not to the head target the camera follows.
                mouseLook.LookRotation(targetRoot, camera, Sensitivity);
            }
        }
    }

    private void OnEnable()
    {
        mouseLook.SetCursorLock(true);

        // Turns off the character's extra turn rotation and zeroes its Turn parameter; OnDisable
        // turns the extra rotation back on.
        if (ThirdPersonPlayerController.UserControl != null && ThirdPersonPlayerController.UserControl.m_Character != null)
        {
            ThirdPersonPlayerController.UserControl.m_Character.NeedApplyExtraTurnRotation = false;
            ThirdPersonPlayerController.UserControl.m_Character.m_Animator.SetFloat((int)ThirdPersonCombatAnimatorControllerParameter.Turn, 0);
        }

        // This runs only when both camera and target are assigned. Only the camera's pitch
        // and roll are copied, and yaw is zeroed.
        if(camera != null && target != null)
            target.rotation = Quaternion.Euler(Vector3.Scale(camera.localEulerAngles, new Vector3(1f, 0f, 1f)));

        CanvasController.ShowTargetReticle();
    }

    private void OnDisable()
    {
        if (ThirdPersonPlayerController.UserControl != null && ThirdPersonPlayerController.UserControl.m_Character != null)
            ThirdPersonPlayerController.UserControl.m_Character.NeedApplyExtraTurnRotation = true;

        mouseLook.SetCursorLock(false);
        CanvasController.HideTargetReticle();
    }

    public void Setup(Transform target, Transform camera)
    {
        if (target != null && camera != null)
        {
            // The target argument is the player. The followed point is its child at
            // CameraTargets/FirstPersonCamTarget, and that child's hierarchy root receives the
            // yaw.
            this.target = target.Find("CameraTargets/FirstPersonCamTarget");
            targetRoot = this.target.root;

            this.camera = camera;

            // The player is turned to the camera's heading with the height removed, so it faces
            // where the view was pointing.
            Vector3 fwd = camera.forward;
            fwd.y = 0f;

            target.rotation = Quaternion.LookRotation(fwd);

            // Records these rotations as the starting point that LookRotation accumulates from.
            mouseLook.Init(targetRoot, this.camera);
        }
    }
}
