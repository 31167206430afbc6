using UnityEngine;
/// <summary>
/// Node structure explored in the A* algorithm.
/// We can have a node a way ahead from a parent node, the ahead node will be the target waypoint, the parent node will be making 
/// possible the creation of a path, the path is obtained by back tracking all the parent nodes
/// from the target waypoint to the initial point and forming an array.
/// </summary>
public class Node {
	///<summary>
	///corrisponding waypoint of the node
	///</summary>
	public WaypointListItem waypointReference;
	
	///<summary>
	///parent node( fastest way from current waypoint do get to start)
	///</summary>
	public Node parent;
	
	///<summary>
	///total value
	///</summary>
	public float f;
	
	///<summary>
	///movement cost
	///</summary>
	public float g;
	
	///<summary>
	///hueristic cost for target prediction
	///</summary>
	public float h;
	
	/// <summary>
	/// f is passed in as given; this constructor does not check that it equals g + h.
	/// </summary>
	public Node(WaypointListItem w, Node p, float paramF, float paramG, float paramH){
		waypointReference = w;
		parent = p;
		f = paramF;
		g = paramG;
		h =paramH;
	}
}
