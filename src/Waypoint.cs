/*
 * A node in a traffic path graph, with next, left and right links, behaviour flags and Bezier
 * control offsets. The code here only draws editor gizmos. OnDrawGizmos first derives correctedV1
 * and correctedV2. It then draws a red line and arrow to next for a straight link, or a yellow
 * curve sampled through TGBezier for a Bezier link, plus green and cyan links to left and right.
 */
using UnityEngine;
using UnityEngine.AI;

public class Waypoint : MonoBehaviour {

    public float speed;
    public Waypoint next;
    public Waypoint left;
    public Waypoint right;
    [HideInInspector]
    public bool inList;
    public bool redLight;
    public bool crossing;
    public bool notSpawner;
    public bool inSpawnerList;
    public bool placeHolder;
    [Header("Bezier")]
    public bool bezier;
    public Vector3 positionV1;      //absoulte

    public Vector3 positionV2;      //absolute


    /// <summary>
    /// Written only by OnDrawGizmos.
    /// </summary>
    [HideInInspector]
    public Vector3 correctedV1;      //mix of absolute and relative
    [HideInInspector]
    public Vector3 correctedV2;      // mix of absolute and relative


    public Vector3[] positionsBezier;


    public WaypointListItem.WayPointType MyWaypointType;

    public bool ParkWaypoint;
	public bool IsFilled;

    public int lanes = 2;
    public float laneDistance = 2.5f;
    public float WaySize;

    public bool editMode = true;
    public int NumeroDeVertices = 10;
    public int NumberOfCars;

    private void OnDrawGizmos() {

        // Under any other parent, the offsets are rotated by the root's orientation. Under
        // "Waypoints" they are copied raw only in edit mode; otherwise they keep their last
        // values.
        if (transform.parent.name != "Waypoints") {
            correctedV1 = transform.root.TransformDirection(positionV1);
            correctedV2 = transform.root.TransformDirection(positionV2);
        } else if (transform.parent.name == "Waypoints" && editMode) {
            correctedV1 = positionV1;
            correctedV2 = positionV2;
        }


        Gizmos.color = Color.red;

        if (next != null  && !bezier ) {

            Gizmos.DrawLine(transform.position, next.transform.position);
            // Loads the Arrow mesh from Resources on every draw and points it toward next.
            Gizmos.DrawMesh((Mesh)Resources.Load("Arrow", typeof(Mesh)), transform.position, Quaternion.LookRotation(next.transform.position - transform.position));
        }

        Gizmos.color = Color.yellow;
        if (bezier && next != null) {
            // The spheres use the raw positionV1 and positionV2 offsets, not the corrected ones.
            Gizmos.DrawSphere(transform.position + positionV1, 1.0f);
            Gizmos.DrawSphere(next.transform.position + positionV2, 1.0f);

            // Only the last assignment that runs is kept: local positions when the parent is
            // "Waypoints", world positions with corrected offsets otherwise.
            positionsBezier = TGBezier.CalculateCubicBezierPoint(NumeroDeVertices, transform.position, transform.position + transform.root.TransformDirection(positionV1), next.transform.position + transform.root.TransformDirection(positionV2), next.transform.position);
            positionsBezier = TGBezier.CalculateCubicBezierPoint(NumeroDeVertices, transform.position, transform.position + correctedV1, next.transform.position + correctedV2, next.transform.position);

            if (transform.parent.name == "Waypoints") {
                positionsBezier = TGBezier.CalculateCubicBezierPoint(NumeroDeVertices, transform.localPosition, transform.localPosition + correctedV1, next.transform.localPosition + correctedV2, next.transform.localPosition);
            }

            if (transform.parent.name != "Waypoints") {
                positionsBezier = TGBezier.CalculateCubicBezierPoint(NumeroDeVertices, transform.position, transform.position + correctedV1, next.transform.position + correctedV2, next.transform.position);
            }

            // Draws Length - 1 segments between consecutive samples, each shifted by
            // PathFinder.Gameoffset.
            for (int i = 0; i < positionsBezier.Length - 1; i++) {
                Gizmos.DrawLine(positionsBezier[i] - PathFinder.Gameoffset, positionsBezier[i + 1] - PathFinder.Gameoffset);
            }

        }

        Gizmos.color = Color.green;
        if (left != null) {

            Gizmos.DrawLine(transform.position, left.transform.position);
            Gizmos.DrawMesh((Mesh)Resources.Load("Arrow", typeof(Mesh)), transform.position, Quaternion.LookRotation(left.transform.position - transform.position));
        }
        Gizmos.color = Color.cyan;
        if (right != null) {

            Gizmos.DrawLine(transform.position, right.transform.position);
            Gizmos.DrawMesh((Mesh)Resources.Load("Arrow", typeof(Mesh)), transform.position, Quaternion.LookRotation(right.transform.position - transform.position));
        }


    }

    /// <summary>
    /// Draws the same control-point spheres when the waypoint is selected.
    /// </summary>
    private void OnDrawGizmosSelected() {

        Gizmos.color = Color.yellow;

        if (bezier && next != null) {
            Gizmos.DrawSphere(transform.position + positionV1, 1.0f);
            Gizmos.DrawSphere(next.transform.position + positionV2, 1.0f);
        }
    }




}
