// Stand-in for Unity: NavMeshAgent and NavMesh (UnityEngine.AI) without a navmesh; an agent walks straight to its destination and every point is on the mesh.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    // Each frame an enabled agent moves at its speed straight toward its destination, stopping stoppingDistance short,
    // and turns toward it at angularSpeed. It has a path while the destination is set and not yet reached.
    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> s_All = new List<NavMeshAgent>();
        Vector3 m_Destination;
        bool m_HasDestination;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }

        public bool isOnNavMesh { get { return isActiveAndEnabled; } }

        public bool hasPath { get { return isActiveAndEnabled && m_HasDestination; } }

        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

        public Vector3 desiredVelocity
        {
            get
            {
                Vector3 to = m_Destination - transform.position;
                return hasPath && to.magnitude > stoppingDistance ? to.normalized * speed : Vector3.zero;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasDestination = true;
            return true;
        }

        protected internal override void OnEngineAttached() { s_All.Add(this); }
        protected internal override void OnEngineDestroy() { s_All.Remove(this); }

        internal static void StepAll(float dt)
        {
            foreach (NavMeshAgent a in s_All.ToArray())
            {
                if (a.m_Destroyed || a.gameObject.m_IsAsset) continue;
                if (!a.isActiveAndEnabled) { a.m_HasDestination = false; continue; }
                if (a.m_HasDestination) a.Step(dt);
            }
        }

        void Step(float dt)
        {
            Vector3 to = m_Destination - transform.position;
            float distance = to.magnitude;
            if (distance < 1e-3f) { m_HasDestination = false; return; }
            if (distance <= stoppingDistance) return;
            transform.position += to / distance * Mathf.Min(speed * dt, distance - stoppingDistance);
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
