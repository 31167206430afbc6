/*
 * At start, a pedestrian finds the closest other PedestrianController within 25 units and copies
 * its targetWaypoint to share its route; with none nearby its own waypoint stays unchanged.
 */
using UnityEngine;

public class GetNearestWaypoint : MonoBehaviour
{
    PedestrianController NearestTarget;

    PedestrianController MyChar;

    /// <summary>
    /// Static buffers shared by all instances and overwritten on each call; at most 25 overlapping
    /// colliders are examined, and any beyond that are ignored.
    /// </summary>
    static Collider[] Collided = new Collider[25];
    static PedestrianController[] potentialTargets = new PedestrianController[25];
    // Start is called before the first frame update
    void Start()
    {
        MyChar = GetComponent<PedestrianController>();
        GetNearCharacter();

    }
    void GetNearCharacter()
    {
        int count = Physics.OverlapSphereNonAlloc(transform.position, 25, Collided);
        float bestSqrDistance = float.MaxValue;

        for (int i = 0; i < count; i++)
        {
            potentialTargets[i] = Collided[i].GetComponent<PedestrianController>();
            if (potentialTargets[i] != null && potentialTargets[i] != MyChar)
            {
                float sqrDistance = (potentialTargets[i].transform.position - transform.position).sqrMagnitude;
                if (sqrDistance < bestSqrDistance)
                {
                    bestSqrDistance = sqrDistance;
                    NearestTarget = potentialTargets[i];
                }
            }
        }
        if (NearestTarget != null)
            MyChar.targetWaypoint = NearestTarget.targetWaypoint;
    }
}
