// Stand-in for EVP (a vehicle physics asset): VehicleCameraController follows its target from behind and above (smooth-follow settings); the orbit values are kept, no mouse orbit.
using UnityEngine;

namespace EVP
{
	public class VehicleCameraController : MonoBehaviour
	{
		public enum Mode { SmoothFollowAndMouseAxis, Sniper }

		public Mode mode = Mode.SmoothFollowAndMouseAxis;
		public Transform target;
		public bool targetFixedPosition;
		public bool configureCamera = true;
		public CameraSmoothFollowSettings smoothFollowSettings = new CameraSmoothFollowSettings();
		public CameraOrbitSettings orbitSettings = new CameraOrbitSettings();

		[HideInInspector]
		public float m_orbitX;
		[HideInInspector]
		public float m_orbitY;
		[HideInInspector]
		public float m_orbitDistance;
		[HideInInspector]
		public Camera thisCam;

		void Awake()
		{
			thisCam = GetComponent<Camera>();
		}

		public void ResetCamera()
		{
			m_orbitX = target.eulerAngles.y;
			m_orbitY = target.eulerAngles.x;
			m_orbitDistance = orbitSettings.distance;
			Follow(1f);
		}

		void LateUpdate()
		{
			if (target == null)
				return;
			Follow(smoothFollowSettings.rotationDamping * Time.deltaTime);
		}

		// m_orbitX is the camera's heading; it turns towards the target's by the damping step t.
		void Follow(float t)
		{
			if (targetFixedPosition)
			{
				transform.position = target.position;
				transform.rotation = target.rotation;
				return;
			}
			m_orbitX = Mathf.LerpAngle(m_orbitX, target.eulerAngles.y, t);
			transform.position = target.position + Quaternion.Euler(0f, m_orbitX, 0f) * new Vector3(0f, smoothFollowSettings.height, -smoothFollowSettings.distance);
			transform.LookAt(target.position + Vector3.up * (smoothFollowSettings.height * smoothFollowSettings.viewHeightRatio));
		}
	}
}
