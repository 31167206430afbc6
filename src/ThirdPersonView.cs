/*
 * Third-person orbit camera. The nested SmoothFollow holds the orientation and position state. Its
 * LookRotation, called from LateUpdate, turns mouse input into a target rotation and clamps the
 * pitch. It then eases toward that rotation and places the camera distance units behind the
 * target, probing for walls. Last it looks at the target and updates the cursor lock. The outer
 * component is a singleton whose static properties expose that state. Its Setup is the IViewMode
 * hook a mode manager calls to bind a target and camera. Distance changes are eased in LateUpdate
 * rather than applied at once.
 */
using UnityEngine;

/// <summary>
/// Control principal de la cámara del control del jugador.
/// </summary>
public class ThirdPersonView : MonoBehaviour, ViewModeManager.IViewMode
{
	[System.Serializable]
	public class SmoothFollow
	{
		public float XSensitivity = 2f;
		public float YSensitivity = 2f;
		public bool smoothFollow;
		/// <summary>
		/// Accumulated orientation from mouse input; the TargetRotation property also writes it
		/// from outside.
		/// </summary>
		public Quaternion m_CameraTargetRot;
		/// <summary>
		/// Smoothed orientation that actually places the camera; with smoothRotation on it trails
		/// m_CameraTargetRot.
		/// </summary>
		private Quaternion m_CameraAxis;

		public bool clampVerticalRotation = true;
		public float MinimumX = -90F;
		public float MaximumX = 90F;

		public bool smoothRotation = true;
		public float smoothRotationTime = 5f;

		public float distance = 1.5f;

		public bool avoidObstacles = true;
		/// <summary>
		/// Kept between frames so smoothFollow can lerp from the last placed position.
		/// </summary>
		private Vector3 m_CamPosition;

		public LayerMask worldLayers;

		public float smoothFollowTime = 50f;

		public bool lockCursor = true;
		public bool useInput = true;

		public bool m_cursorIsLocked = true; //Whether the cursor should be hidden and locked.

		public void Init(Transform camera)
        {
            // Seeds the target rotation from the camera's current local rotation, so the next
            // LookRotation starts from where Setup pointed it.
            m_CameraTargetRot = camera.localRotation;
        }

        public void LookRotation(Transform target, Transform camera)
        {
			if (useInput)
			{
				float yRot = InputController.GetAxis(InputAxis.Mouse_X) * XSensitivity;
				float xRot = InputController.GetAxis(InputAxis.Mouse_Y) * YSensitivity;

				// Each frame's input is composed onto the accumulated rotation, so the view keeps
				// what earlier frames turned.
				m_CameraTargetRot *= Quaternion.Euler(-xRot, yRot, 0f);
			}

			if (clampVerticalRotation)
			{
                m_CameraTargetRot = ClampRotationAroundXAxis(m_CameraTargetRot);
			}

			if (smoothRotation)
			{
				// The factor is a per-frame fraction: at 60 fps 5 × 0.0167 ≈ 0.083 closes about 8%
				// of the remaining angle; Slerp clamps it to 1 at very low frame rates.
				m_CameraAxis = Quaternion.Slerp(m_CameraAxis, m_CameraTargetRot, smoothRotationTime * Time.deltaTime);
			}
			else
			{
				m_CameraAxis = m_CameraTargetRot;
			}

			Vector3 newCamPosition;

			if (avoidObstacles)
			{
				// This probe starts at the target and runs against the camera's forward axis, so
				// like the branch below it places the camera behind the target; the two branches
				// mirror each other.
				newCamPosition = AvoidObstacles(target.position, m_CameraAxis, Vector3.back, distance);
            }
			else
			{
				// Distance units opposite the axis's forward, so directly behind the target.
				newCamPosition = target.position - (m_CameraAxis * Vector3.forward).normalized * distance;
			}


			if (smoothFollow)
			{
				// At 60 fps the factor is 50 × 0.0167 ≈ 0.83; at 30 fps it exceeds 1, is clamped,
				// and the camera lands on the new position.
				m_CamPosition = Vector3.Lerp(m_CamPosition, newCamPosition, smoothFollowTime * Time.deltaTime);   
			}
			else
            {
				m_CamPosition = newCamPosition;
			}

			camera.position = m_CamPosition;
			camera.LookAt(target);

            RaycastHit hit;
            // Second check along the final target-to-camera line, needed because smoothing can
            // leave the camera at a point the first probe never tested; any world collider in
            // between pulls the camera to the hit point, triggers ignored.
            if (Physics.Raycast(target.position, camera.position - target.position, out hit, (camera.position - target.position).magnitude, (int)worldLayers, QueryTriggerInteraction.Ignore))
            {
				camera.position = hit.point;
            }

            UpdateCursorLock();
        }

		private Vector3 AvoidObstacles(Vector3 origin, Quaternion axis, Vector3 direction, float distance)
        {
			RaycastHit hit;
			Ray ray = new Ray(origin, axis * direction);
			if (Physics.Raycast(ray, out hit, distance, (int)worldLayers, QueryTriggerInteraction.Ignore))
            {
				return hit.point;
            }

			// With no hit, the point at full distance along the probe direction.
			return origin + (axis * direction).normalized * distance;
        }

		//A placeholder function for whatever UI element you might use to toggle
		//the mouse capture.

		public void SetCursorLock(bool value)
		{
			lockCursor = value;
			if (!lockCursor)
			{//we force unlock the cursor if the user disable the cursor locking helper
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}
		}

		//Called once per frame
		public void UpdateCursorLock()
		{
			//if the user set "lockCursor" we check & properly lock the cursos
			if (lockCursor)
				InternalLockUpdate();
		}

		private void InternalLockUpdate()
		{

			// While any entry in OpenedObjects is open, key releases are not read and the cursor
			// is left as it is.
			if (GTA2GameManager.instance.OpenedObjects.Count > 0) return;

			// Escape release unlocks and a left-click release relocks; the chosen state is then
			// reapplied every frame.
			if (Input.GetKeyUp (KeyCode.Escape)) {
				m_cursorIsLocked = false;
                }
			else if (Input.GetMouseButtonUp (0)) {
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

        private Quaternion ClampRotationAroundXAxis(Quaternion q)
        {
            // Dividing by w makes x equal tan(pitch/2), so pitch can be read and clamped: a 120°
            // pitch gives x ≈ 1.732 and angleX 120, which clamps to 90 and writes back x =
            // tan(45°) = 1.
            if (q.w != 0)
            {
                q.x /= q.w;
                q.y /= q.w;
                q.z /= q.w;
                q.w = 1.0f;

                float angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.x);

                angleX = Mathf.Clamp(angleX, MinimumX, MaximumX);

                q.x = Mathf.Tan(Mathf.Deg2Rad * 0.5f * angleX);

                return q;

            }
            else
            {
                return Quaternion.identity;//in the unlikely case that q.w is 0 we return the somewhat meaningful Quaternion.identity.
            }
        }
    }

	public SmoothFollow smoothFollow;
	public Transform target;
	public Transform camera;

	float defaultDistance;
	float desiredDistance;

	/// <summary>
	/// Set in Awake; every static accessor reads through it, so none works before some instance has
	/// woken.
	/// </summary>
	static ThirdPersonView instance;
	private void Awake()
	{
		instance = this;

		defaultDistance = Distance;
		desiredDistance = defaultDistance;
	}
	/// <summary>
	/// The getter returns the current eased distance but the setter only sets the goal, so reading
	/// right after a set still returns the old value until LateUpdate catches up.
	/// </summary>
	public static float Distance
    {
		get { return instance.smoothFollow.distance; }
		set { instance.desiredDistance = value; }
    }
	public static float DefaultDistance
	{
		get { return instance.defaultDistance; }
	}
	public static void RestoreDefaultDistance()
    {
		Distance = instance.defaultDistance;
    }
	public static Quaternion TargetRotation
    {
		get { return instance.smoothFollow.m_CameraTargetRot; }
		set { instance.smoothFollow.m_CameraTargetRot = value; }
    }
	public static bool UseInput
    {
		get { return instance.smoothFollow.useInput; }
		set { instance.smoothFollow.useInput = value; }
    }

	public static bool LockCursorStatic
	{
		get { return instance.smoothFollow.m_cursorIsLocked; }
		set { instance.smoothFollow.m_cursorIsLocked = value; }
	}

    void Start()
    {
		if (target == null)
		{
			// Falls back to the player character only when no target was assigned in the
			// inspector.
			GameObject playerCharacter = GTA2GameManager.instance.PlayerCharacter;
			if(playerCharacter != null)
            {
				target = playerCharacter.transform;
			}
		}
	}


	private void LateUpdate()
	{
		if(desiredDistance != smoothFollow.distance)
        {
			// Moves a fraction 20 × deltaTime of the gap each frame, about a third at 60 fps.
			smoothFollow.distance = Mathf.Lerp(smoothFollow.distance, desiredDistance, Time.deltaTime * 20f);
        }
		// Skipped on frames with zero deltaTime, such as while timeScale is 0, and until both
		// transforms exist.
		if (Time.deltaTime > 0 && camera != null && target != null)
		{
			smoothFollow.LookRotation(target, camera);
		}
	}

	public static void ResetCam()
    {
		// Zeroing the local rotation first makes Init capture identity as the starting target
		// rotation.
		GTA2GameManager.instance.MainCameraTransform.localRotation = Quaternion.identity;
		instance.Setup(ThirdPersonPlayerController.PlayerTransform, GTA2GameManager.instance.MainCameraTransform);
	}

	public void Setup(Transform target, Transform camera)
	{
		// The followed point is a child found by path; if it is missing, target becomes null and
		// LateUpdate stops moving the camera. The initial placement below still uses the passed
		// transform.
		this.target = target.Find("CameraTargets/ThirdPersonCamTarget");
		this.camera = camera;
		camera.position = target.position - smoothFollow.distance * target.forward;
		camera.LookAt(target);
		smoothFollow.Init(camera);
    }

}
