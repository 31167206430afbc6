// Stand-in for Unity Standard Assets (Cameras): AbstractTargetFollower, the base of camera rigs that follow a target in the chosen update.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
	public abstract class AbstractTargetFollower : MonoBehaviour
	{
		public enum UpdateType { FixedUpdate, LateUpdate, ManualUpdate }

		public Transform m_Target;
		public UpdateType m_UpdateType = UpdateType.LateUpdate;

		protected virtual void FixedUpdate()
		{
			if (m_Target != null && m_UpdateType == UpdateType.FixedUpdate)
				FollowTarget(Time.deltaTime);
		}

		protected virtual void LateUpdate()
		{
			if (m_Target != null && m_UpdateType == UpdateType.LateUpdate)
				FollowTarget(Time.deltaTime);
		}

		protected abstract void FollowTarget(float deltaTime);

		public virtual void SetTarget(Transform newTransform)
		{
			m_Target = newTransform;
		}
	}
}
