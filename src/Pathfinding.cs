/*
 * Wraps a WaypointPathfinder behind static entry points. init gathers the scene's PFWaypoints and
 * passes them to the finder, and Find and FindPath route through the single stored instance.
 * FindShortestPath passes the two waypoint positions to InsertInQueue. UpdateNewPath then copies
 * whatever pathAStar holds into the static arrayOfPath and records the start and end waypoints.
 * PFNodeSearch and SortOnFvalue order search entries by their integer F.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PFNodeSearch : System.IComparable<PFNodeSearch> {
    int id;

    public int ID {
        get { return id; }
        private set { id = value; }
    }

    public int F;
    public float Fv;

    public PFNodeSearch(int i, int f) {
        ID = i;
        F = f;
    }

    public PFNodeSearch(int i, float f) {
         ID = i;
         Fv = f;
    }

    public int CompareTo(PFNodeSearch b) {
        // Ordering uses only the integer F. An entry built with the float constructor leaves F at
        // 0, so it sorts as 0.
        return F.CompareTo(b.F);
    }
}
public class SortOnFvalue : IComparer<PFNodeSearch> {
    public int Compare(PFNodeSearch a, PFNodeSearch b) {
        if (a.F > b.F)
            return 1;
        else if (a.F < b.F)
            return -1;
        return 0;
    }
}
public class PFPathFinder : MonoBehaviour {

    public static ArrayList arrayOfPath = new ArrayList();
    public static ArrayList arrayOfBusLinePath = new ArrayList();
    public PFWaypoint firstPoint, lastPoint;
    public static PFWaypoint lastWaypoint;
    public static PFWaypoint rootPoint, nextWaypoint;
    static PFWaypoint[] listOfWaypoints;


    /// <summary>
    /// init sets this, so the static FindPath calls need a PFPathFinder to have woken first.
    /// </summary>
    static PFPathFinder instance;
    WaypointPathfinder pathFinder;

    private void Awake() { init(); }

    public void init() {
        instance = this;
        pathFinder = new WaypointPathfinder();

        // The waypoint list is static and gathered once per loaded scene, so waypoints added after
        // the first init are not seen; a list left from an unloaded scene (destroyed) is gathered again.
        if(listOfWaypoints == null || listOfWaypoints.Length == 0 || listOfWaypoints[0] == null)
            listOfWaypoints = FindObjectsOfType<PFWaypoint>();

        pathFinder.Initialize(listOfWaypoints.ToList());
    }

    static void CleanWayPoints() { arrayOfPath.Clear(); }

    static bool IsAtList(PFWaypoint point) { return !(arrayOfPath.IndexOf(point) == -1); }

    public void finishCalculation() {
        for (int i = 0; i < arrayOfPath.Count; i++) {
            PFWaypoint wp = (PFWaypoint)arrayOfPath[i];
        }

    }

    public void UpdateNewPath(PFWaypoint startPoint, PFWaypoint endPoint) {
        List<PFWaypoint> newPath = pathFinder.pathAStar;
        rootPoint = startPoint;

        // A null end falls back to the static nextWaypoint, which is then also recorded as
        // lastWaypoint.
        if(endPoint == null)
            endPoint = nextWaypoint;

        lastWaypoint = endPoint;

        // arrayOfPath is cleared and refilled on every call, so an earlier path is replaced rather
        // than extended.
        CleanWayPoints();
        for (int i = 0; i < newPath.Count; i++)
            arrayOfPath.Add(newPath[i]);
        finishCalculation();
    }

    public static void FindPath(PFWaypoint startPoint, PFWaypoint endPoint) {
        instance.FindShortestPath(startPoint, endPoint);
    }

    void FindShortestPath(PFWaypoint startPosition, PFWaypoint endPosition) {
        if(endPosition == null)
            endPosition = nextWaypoint;
        pathFinder.InsertInQueue(startPosition.transform.position, endPosition.transform.position);
        UpdateNewPath(startPosition, endPosition);
    }

    public static void Find(PFWaypoint startPoint, PFWaypoint endPoint) {
        FindPath(startPoint, endPoint);
    }
}
