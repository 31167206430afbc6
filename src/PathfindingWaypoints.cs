/*
 * Declares the waypoint graph data. PFWaypoint links each scene waypoint to its next, left, right
 * and back neighbours. WaypointListNode and WaypointNode carry a position, an ID, a parent link
 * and cost fields named F, G and H. WaypointNode can also draw itself and lines to its neighbours
 * as gizmos, yellow when active and red otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class PFWaypoint : MonoBehaviour {

    public static int WRONGWAY_COUNT = 0;

    public PFWaypoint next;
    public PFWaypoint left;
    public PFWaypoint right;
    public PFWaypoint back;
}



public class WaypointListNode {
    public Vector3 position;
    public int ID;
    public WaypointListNode parent;
    public int sortedIndex = -1;

    public float F;
    public float H;
    public float G;

    public List<WaypointNode> neighbors;
    public bool active;
    public PFWaypoint waypoint;

    /// <summary>
    /// The optional arguments default to no parent, no neighbour list and zero costs, so a node can
    /// be built from just a position, an ID and a waypoint.
    /// </summary>
    public WaypointListNode(Vector3 p, int id, PFWaypoint waypointref, WaypointListNode wpParent = null, List<WaypointNode> n = null, float f = 0, float g = 0, float h = 0) {
        position = p;
        ID = id;
        parent = wpParent;
        neighbors = n;

        F = f;
        G = g;
        H = h;

        waypoint = waypointref;
    }
}

public class WaypointNode {
    [HideInInspector]
    public Vector3 position;
    [HideInInspector]
    public int ID;
    public WaypointNode parent;
    public float F;
    public float H;
    public float G;

    public List<WaypointNode> neighbors;
    public bool isActive;
    public PFWaypoint waypoint;

    public WaypointNode(Vector3 p, int id, PFWaypoint waypintref, WaypointNode wpParent = null, List<WaypointNode> n = null, float f = 0, float g = 0, float h = 0) {
        position = p;
        ID = id;
        parent = wpParent;
        neighbors = n;

        F = f;
        G = g;
        H = h;

        waypoint = waypintref;
    }

    private void OnDrawGizmosSelected() {
        // The position is refreshed from the waypoint's transform before drawing, so the cube
        // follows a moved waypoint. The neighbour lines use each neighbour's stored position.
        position = waypoint.transform.position;
        Gizmos.color = isActive ? Color.yellow : Color.red;
        Gizmos.DrawCube(position, new Vector3(1, 1, 1));

        if(neighbors != null) {
            foreach (WaypointNode neighbor in neighbors) {
                if(neighbor != null) {
                    Gizmos.color = isActive ? Color.yellow : Color.red;
                    Gizmos.DrawLine(position + Vector3.up * 0.5f, neighbor.position + Vector3.up * 0.5f);
                }
            }
        }
    }
}
