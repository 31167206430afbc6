using UnityEngine;

[System.Serializable]
/// <summary>
/// This class holds all the waypoints with their respective informations so the TrafficSystem class can spawn GTA2 props at the right place.
/// It also can be used by unity built-in navmesh system.
/// It maps all roads and pavements.
/// </summary>
public class WaypointListItem
{
    public float    speed;
    public Vector3  position;
    public Vector3  rotation;
    /// <summary>
    /// Next, left and right are indices into the path list, and -1 means no link.
    /// </summary>
    public int      next;
    public int      left;
    public int      right;
    public int      lanes;
    public float    laneDistance;
    public bool     inList;
    public bool     redLight;
    public bool     crossing;
    public bool     notSpawner;
    public bool     inSpawnerList;
    public bool     bezier;
    /// <summary>
    /// Used instead of position-to-next distance when bezier is set.
    /// </summary>
    public Vector3[] positionsBezier;
    public int      index;
    public WayPointType wayPointType;
    public bool     ParkWaypoint;
	
    /// <summary>
    /// A parking spot is marked filled when used and cleared by CheckCarParked once the car has
    /// moved away.
    /// </summary>
    public bool     IsFilled;
    /// <summary>
    /// Computed by CalculateWayPointDistanceEditor and added to when the waypoint is a bezier.
    /// </summary>
    public float    WaySize;

    public int NumberOfCars;

    
   //Construtor for all the variables of the class
   public WaypointListItem(float speed, Vector3 position, Vector3 rotation, int next, int left, int right, int lanes,
							float laneDistance, bool inList, bool redLight, bool crossing, bool notSpawner,
							bool inSpawnerList, bool bezier, Vector3[] positionsBezier, int index, WayPointType wayPointType,
							bool ParkWaypoint, bool IsFilled, float WaySize, int NumberOfCars)
   {
       this.speed   = speed;
       this.position = position;
       this.rotation = rotation;
       this.next     = next;
       this.left     = left;
       this.right    = right;
       this.lanes    = lanes;
       this.laneDistance = laneDistance;
       this.inList   = inList;
       this.redLight = redLight;
       this.crossing = crossing;
       this.notSpawner = notSpawner;
       this.inSpawnerList = inSpawnerList;
       this.bezier = bezier;
       this.positionsBezier = positionsBezier;
       this.index = index;
       this.wayPointType = wayPointType;
       this.ParkWaypoint = ParkWaypoint;
       this.IsFilled = IsFilled;
       this.WaySize = WaySize;
       this.NumberOfCars = NumberOfCars;
   }

    public enum WayPointType
	{
		People,
		Car
	}
}

/// <summary>
/// Point of a path with its waypoint index, speed and position.
/// </summary>
public class PathPoint
{
    public int waypointIndex;
    public float waypointSpeed;
    public Vector3 position;

    public PathPoint(int index, float speed, Vector3 pos)
    {
        waypointIndex = index;
        waypointSpeed = speed;
        position = pos;
    }
}
