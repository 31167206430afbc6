using UnityEngine;

	/// <summary>
	/// Calculates all sizes of the waypoints and sets it to each single waypoint
	/// Attention: Set the coordinates of waypoint list manually right before!
	/// </summary>
public class CalculateWayPointDistanceEditor : MonoBehaviour
{
	/// <summary>
	/// Calculates the distance of the waypoints.
	/// </summary>
	[ContextMenu("Calculate")]
	public void CalculateSize ()
	{
		// Assumes a PathFinder is on the same object.
		PathFinder thisScript = GetComponent < PathFinder>();

		for (int i = 0; i < thisScript.waypointList.Count; i++) {
			if (thisScript.waypointList [i].wayPointType == WaypointListItem.WayPointType.People) {
				continue;
			}


			if (thisScript.waypointList [i].ParkWaypoint) {
				// Parking waypoints get a fixed size of 100 rather than a measured one.
				thisScript.waypointList [i].WaySize = 100;
			} else if (!thisScript.waypointList [i].bezier) {
				int nextWayPoint = thisScript.waypointList [i].next;

				if (nextWayPoint == -1) {
					nextWayPoint = thisScript.waypointList [i].right;
				}

				if (nextWayPoint == -1) {
					nextWayPoint = thisScript.waypointList [i].left;
				}

				if (nextWayPoint == -1) {
					Debug.LogError (i + " -WayPoint nao tem Next");
					// Stops the whole calculation, so all later waypoints keep their old sizes.
					break;
				}
					
				thisScript.waypointList [i].WaySize = Vector3.Distance (thisScript.waypointList [i].position, thisScript.waypointList [nextWayPoint].position);
				
			} else {
				// A curve's size is the sum of its segments.
				thisScript.waypointList [i].WaySize = 0;
				for (int j = 0; j < thisScript.waypointList[i].positionsBezier.Length - 1; j++) {
					if (j > thisScript.waypointList [i].positionsBezier.Length - 2)
						break;
					
					thisScript.waypointList [i].WaySize += Vector3.Distance (thisScript.waypointList [i].positionsBezier [j], thisScript.waypointList [i].positionsBezier [j + 1]);
					
				}
			}
		}


	}
}
