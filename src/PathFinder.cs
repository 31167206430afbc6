/*
 * Holds the road and pavement waypoint graph and plans a route over it for a tracked transform,
 * drawing the route ahead with a LineRenderer and keeping it as minimap points. Awake moves the
 * serialized waypointList into the static path list, which every search and
 * NavmeshPedestrianController read. RecalculateRoute searches from a start waypoint to end
 * (FindPath), flattens the result into PathPoints (CalculateCorrectedPath) and rebuilds the drawn
 * points (PathShift). Update then runs CheckNextPosition each frame to drop reached points, slide
 * the line's first point along the current leg and re-plan when the truck strays.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so PathFinder's public waypointList can hold these in the editor; next, left and
/// right are indices into PathFinder.path with -1 meaning no link, and index must equal the item's
/// own position there, because FindPath reads and writes path[index].
/// </summary>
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
    public int      next;
    public int      left;
    public int      right;
    public int      lanes;
    public float    laneDistance;
    /// <summary>
    /// Scratch flag for FindPath: set when a waypoint enters the open list so it is added only once
    /// per search, then cleared on every node of both lists before FindPath returns.
    /// </summary>
    public bool     inList;
    public bool     redLight;
    public bool     crossing;
    public bool     notSpawner;
    public bool     inSpawnerList;
    public bool     bezier;
    public Vector3[] positionsBezier;
    public int      index;
    public WayPointType wayPointType;
    public bool     ParkWaypoint;
	
    public bool     IsFilled;
    /// <summary>
    /// Filled by CalculateWayPointDistanceEditor: 100 for park waypoints, the distance to the first
    /// linked waypoint for plain ones, the summed curve segments for bezier ones.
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

public class PathFinder : MonoBehaviour
{
    /// <summary>
    /// Shared graph for every PathFinder; Awake appends each instance's waypointList, and the link
    /// fields index into this list.
    /// </summary>
    public static List<WaypointListItem> path = new List<WaypointListItem>();
    /// <summary>
    /// Waypoint positions sit in a frame shifted by this amount; subtracting it gives the position
    /// compared with currentTruck.
    /// </summary>
    public static Vector3 Gameoffset = Vector3.zero;

    List<Node> openList = new List<Node>();
    List<Node> closeList = new List<Node>();
    List<WaypointListItem> finalPath = new List<WaypointListItem>();
    private bool pathFound;

    /// <summary>
    /// finalPath flattened to points; index 0 is the point currently being driven toward.
    /// </summary>
    public List<PathPoint> correctedPath = new List<PathPoint>();

    public List<Vector3> minimapPoints = new List<Vector3>();
    public List<Vector3> lineRendererPoints = new List<Vector3>();
    public float lineHeight;

    public int start, end;

    public static WaypointListItem lastWaypoint;
    private Vector3 lastPoint;
    private Vector3 lineRendererStart;

    /// <summary>
    /// Length of the leg from the last passed point to the head, updated only when PathShift drops
    /// a point.
    /// </summary>
    private float fromToMagnitude;
    /// <summary>
    /// Distance to the head when the leg began, measured from the truck or, when re-planning from
    /// behind, from the passed point; progress is measured against it.
    /// </summary>
    private float maxDistance;
    private float distance;

    /// <summary>
    /// Sum of segment lengths after the head point, divided by 1000; the leg from the head to the
    /// next point is not counted.
    /// </summary>
    public float _TotalDistance;
    public bool initialized;
    private bool calculatingRoute;

    public List<WaypointListItem> waypointList = new List<WaypointListItem>();

    private LineRenderer lineRenderer;

    public Transform currentTruck;

    /// <summary>
    /// Drains waypointList from the front, so items keep their order and this list is empty
    /// afterwards, leaving nothing for check to read.
    /// </summary>
    private void Awake()
    {
        while (waypointList.Count > 0)
        {
            path.Add(waypointList[0]);
            waypointList.RemoveAt(0);
        }
    }

    private void Start()
    {
        initialized = false;
        calculatingRoute = false;
        // Needs a child named LineRenderer; RecalculateRoute must run after Start, since Start
        // resets initialized and PathShift draws into lineRenderer.
        lineRenderer = transform.Find("LineRenderer").GetComponent<LineRenderer>();
    }

    private void Update()
    {
        if (initialized && currentTruck)
            CheckNextPosition();
    }

    private void CheckNextPosition()
    {
        // distance still holds the previous frame's value, refreshed below; re-plan once it
        // exceeds the leg's starting distance by 100.
        if (distance > maxDistance + 100f && !calculatingRoute)
        {
            RecalculateRoute();
        }

        // Within 10 units the head counts as reached and is dropped, but the last remaining point
        // is never dropped.
        if (distance <= 10f && correctedPath.Count > 1)
            PathShift(false, false);

        distance = Vector3.Distance(currentTruck.position, correctedPath[0].position - Gameoffset);

        if (maxDistance - distance > 0f)
        {
            // Fraction of the leg covered, reaching 1 at 10 units; maxDistance 60 and distance 35
            // give 25 / 50 = 0.5, placing the drawn start half of fromToMagnitude past lastPoint
            // toward the head.
            float perc = (maxDistance - distance) / (maxDistance - 10f);
            Vector3 forward = (correctedPath[0].position - lastPoint).normalized;
            lineRendererStart = lastPoint + (forward * (fromToMagnitude * perc));
            lineRendererStart += Vector3.up * lineHeight;

            if (distance > 10f){
                minimapPoints[0] = lineRendererStart;
                if (lineRenderer.positionCount > 0)
                {
                    lineRenderer.SetPosition(0, lineRendererStart);
                }
            }
        }

        return;
    }

    /// <summary>
    /// The first call plans from start to end and keeps the head point; later calls plan from the
    /// nearest waypoint heading the truck's way.
    /// </summary>
    public void RecalculateRoute()
    {
        calculatingRoute = true;
        if (!initialized)
        {
            finalPath.Clear();
            finalPath = FindPath(path[start], path[end]);
            CalculateCorrectedPath();
            PathShift(true, false);
            initialized = true;
        }
        else
        {
            // Candidates need a next link and a heading within 90 degrees of the truck's forward;
            // among equally near ones the first found is kept.
            int closestWaypointIndex = 0;

            for (int i = 0; i < path.Count; i++)
            {
                if (path[i].next != -1)
                {
                    if ((currentTruck.position - (path[i].position - Gameoffset)).sqrMagnitude < (currentTruck.position - (path[closestWaypointIndex].position - Gameoffset)).sqrMagnitude)
                    {
                        if (Vector3.Angle(currentTruck.forward.normalized, GetForward(path[i]).normalized) < 90)
                        {
                            closestWaypointIndex = i;
                        }
                    }
                }
            }

            Vector3 forward = currentTruck.TransformDirection(Vector3.forward);
            Vector3 toOther = (path[closestWaypointIndex].position - Gameoffset) - currentTruck.position;

            // A negative dot means the waypoint is behind the truck; a curve is replaced by its
            // next waypoint, and PathShift drops the first point and measures the leg from it.
            if (Vector3.Dot(forward, toOther) < 0f)
            {
                if (path[closestWaypointIndex].bezier)
                    closestWaypointIndex = path[closestWaypointIndex].next;

                finalPath.Clear();
                finalPath = FindPath(path[closestWaypointIndex], path[end]);
                CalculateCorrectedPath();
                PathShift(false, true);
            }
            else
            {
                finalPath.Clear();
                finalPath = FindPath(path[closestWaypointIndex], path[end]);
                CalculateCorrectedPath();
                PathShift(true, false);
            }
        }

    }

    /// <summary>
    /// Unnormalized direction to the next waypoint, or zero when there is no next link.
    /// </summary>
    Vector3 GetForward(WaypointListItem w)
    {
        Vector3 forward = Vector3.zero;

        if (w.next != -1)
        {
            forward = (path[w.next].position - w.position);
        }

        return forward;
    }

    /// <summary>
    /// Best-first search over next, right and left links, ordered by g alone since
    /// CreateSuccessorNode sets f equal to g. It stops when a successor sits exactly on endPos,
    /// then walks parents back from the last closed node and reverses, giving start to goal; if the
    /// open list empties first, the trace comes from whichever node closed last.
    /// </summary>
    List<WaypointListItem> FindPath(WaypointListItem startPos, WaypointListItem endPos)
    {
        List<WaypointListItem> trace = new List<WaypointListItem>();

        pathFound = false;

        openList.Clear();
        closeList.Clear();

        openList.Add(new Node(startPos, null, 0f, 0f, 0f));
        path[startPos.index].inList = true;

        while (openList.Count != 0)
        {
            int current = SearchLowestF();

            Node curBestNode = openList[current];

            openList.RemoveAt(current);
            closeList.Add(curBestNode);

            if (curBestNode.waypointReference.next != -1)
            {
                CreateSuccessorNode(path[curBestNode.waypointReference.next], curBestNode, endPos);
            }

            if (curBestNode.waypointReference.right != -1)
            {
                CreateSuccessorNode(path[curBestNode.waypointReference.right], curBestNode, endPos);
            }

            if (curBestNode.waypointReference.left != -1)
            {
                CreateSuccessorNode(path[curBestNode.waypointReference.left], curBestNode, endPos);
            }

            if (pathFound)
                break;
        }

        Node node = closeList[closeList.Count - 1];

        while (node.parent != null)
        {
            trace.Add(node.waypointReference);
            node = node.parent;
        }
        trace.Add(node.waypointReference);
        trace.Reverse();

        foreach (Node n in openList)
        {
            path[n.waypointReference.index].inList = false;
        }

        foreach (Node n in closeList)
        {
            path[n.waypointReference.index].inList = false;
        }

        return trace;
    }

    int SearchLowestF()
    {
        int index = 0;

        for (int i = 0; i < openList.Count; i++)
        {
            if (i > 0)
            {
                if (openList[i].f < openList[index].f)
                {
                    index = i;
                }
            }
        }

        return index;
    }

    void CreateSuccessorNode(WaypointListItem waypoint, Node parent, WaypointListItem objective)
    {
        if (!pathFound)
        {
            float curCoste;
            float costeToGetHere;
            float objectiveCoste;

            // Costs add squared leg lengths: legs of 3 and 4 give g = 9 + 16 = 25, so one long leg
            // costs more than several short ones of equal total.
            costeToGetHere = parent.g + (waypoint.position - parent.waypointReference.position).sqrMagnitude;
            objectiveCoste = (objective.position - waypoint.position).sqrMagnitude;
            curCoste = costeToGetHere;

            Node newNode = new Node(waypoint, parent, curCoste, costeToGetHere, objectiveCoste);

            // The goal node goes straight to closeList, and pathFound stops further expansion.
            if (objectiveCoste == 0f)
            {
                pathFound = true; //Camino encontrado
                closeList.Add(newNode);
                return;
            }

            if (!path[newNode.waypointReference.index].inList)
            {
                openList.Add(newNode);
                path[newNode.waypointReference.index].inList = true;
            }
        }
    }

    /// <summary>
    /// A bezier waypoint adds its curve points except the last, so 5 curve points give 4
    /// PathPoints; all share the source index and speed.
    /// </summary>
    void CalculateCorrectedPath()
    {
        correctedPath.Clear();

        for (int i = 0; i < finalPath.Count; i++)
        {
            if (finalPath[i].bezier)
            {
                for (int j = 0; j < finalPath[i].positionsBezier.Length - 1; j++) {
                    correctedPath.Add(new PathPoint(finalPath[i].index, finalPath[i].speed, finalPath[i].positionsBezier[j]));
                }
            } else
            {
                correctedPath.Add(new PathPoint(finalPath[i].index, finalPath[i].speed, finalPath[i].position));
            }
        }
        calculatingRoute = false;
    }

    /// <summary>
    /// Unless first is set, the head becomes lastPoint and is removed, so at least two points must
    /// exist beforehand; behind measures the new leg from lastPoint instead of the truck.
    /// </summary>
    void PathShift(bool first, bool behind)
    {
        _TotalDistance = 0f;

        lastPoint = correctedPath[0].position;
        lastWaypoint = path[correctedPath[0].waypointIndex];

        if (!first)
        {
            correctedPath.RemoveAt(0);
            fromToMagnitude = (correctedPath[0].position - lastPoint).magnitude;
        }
        if (behind)
            maxDistance = Vector3.Distance(lastPoint - Gameoffset, correctedPath[0].position - Gameoffset);
        else
            maxDistance = Vector3.Distance(currentTruck.position, correctedPath[0].position - Gameoffset);

        distance = Vector3.Distance(currentTruck.position, correctedPath[0].position - Gameoffset);

        minimapPoints.Clear();

        // Index -1 stands for lastPoint; the line gets lastPoint plus at most 20 corrected points,
        // each raised by lineHeight.
        for (int i = -1; i < correctedPath.Count; i++)
        {
            if (i == -1)
            {
                minimapPoints.Add(lastPoint);
            }
            else
            {
                minimapPoints.Add(correctedPath[i].position);
                if (i < correctedPath.Count - 2)
                    _TotalDistance += Vector3.Distance(correctedPath[i + 1].position, correctedPath[i + 2].position) / 1000f;
            }

            if (i < 20)
            {
                if (i == -1)
                {
                    lineRendererPoints.Clear();
                    lineRendererPoints.Add(lastPoint + Vector3.up * lineHeight);
                }
                else
                {
                    lineRendererPoints.Add(correctedPath[i].position + Vector3.up * lineHeight);
                }
            }
        }

        Vector3[] lineRendererPointsArray = new Vector3[lineRendererPoints.Count];

        for (int i = 0; i < lineRendererPoints.Count; i++) {
            lineRendererPointsArray[i] = lineRendererPoints[i];
        }

        lineRenderer.positionCount = lineRendererPointsArray.Length;
        lineRenderer.SetPositions(lineRendererPointsArray);
    }

    /// <summary>
    /// Logs a waypoint's index once for each of index, next, left and right above 864, so one
    /// waypoint can appear up to four times.
    /// </summary>
    [ContextMenu("check")]
    public void check()
    {
        for (int i = 0; i < waypointList.Count; i++)
        {
            if (waypointList[i].index > 864)
            {
                Debug.Log(waypointList[i].index);
            }
            if (waypointList[i].next > 864)
            {
                Debug.Log(waypointList[i].index);
            }
            if (waypointList[i].left > 864)
            {
                Debug.Log(waypointList[i].index);
            }
            if (waypointList[i].right > 864)
            {
                Debug.Log(waypointList[i].index);
            }
        }
    }
}
