// Stand-in for Unity Standard Assets (Cameras): AutoCam, a camera rig that eases to a point Distance behind and Height above its target and turns to its heading (or its velocity).
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
	public class AutoCam : AbstractTargetFollower
	{
		public float m_MoveSpeed = 3f;
		public float m_TurnSpeed = 1f;
		public bool m_FollowVelocity;
		public float Height = 2f;
		public float Distance = 6f;

		[HideInInspector]
		public Transform Pivot;
		Rigidbody targetRigidbody;

		void Awake()
		{
			Pivot = transform.GetChild(0);
		}

		public override void SetTarget(Transform newTransform)
		{
			base.SetTarget(newTransform);
			targetRigidbody = newTransform.GetComponent<Rigidbody>();
		}

		protected override void FollowTarget(float deltaTime)
		{
			Vector3 forward = m_Target.forward;
			if (m_FollowVelocity && targetRigidbody != null && targetRigidbody.velocity.sqrMagnitude > 1f)
				forward = targetRigidbody.velocity;
			forward.y = 0f;
			forward = forward.normalized;

			transform.position = Vector3.Lerp(transform.position, m_Target.position + Vector3.up * Height - forward * Distance, deltaTime * m_MoveSpeed);
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(forward), deltaTime * m_TurnSpeed);
		}
	}
}
