/*
 * Keeps pooled traffic cars placed on car waypoints around the main camera. Start builds the pool
 * once; GetNearWaypoints then collects car waypoints in the entered sectors, and SpawnCars moves
 * usable off-screen pool cars onto them. Update repeats this scan whenever the camera has moved
 * far enough. CheckWaypointSize hands its results to AfterSpawnCar through instance fields, so
 * AfterSpawnCar must follow a successful check on the same waypoint. Waypoint occupancy is stored
 * on the shared PathFinder.path entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetClosestPeopleWaypoints : MonoBehaviour
{
    private float timerToCheck;
    private const float NeededMovedDistance = 100f;
    private const float DelayToCheck = 1f;
    public List<int> nearWaypoints = new List<int>();
    private Vector3 LastUpdatedPosition;
    public static float MaxDist = 250f;
    private float Dist;
    private TrafficPoolManager Poolmanager;
    private GameObject InstantiatedObj;
    private bool EndedCreation;
    private int CreatedCarscount;
    private int UsedCars;
    private int ParkedCars;
    public int MaxParkedCars = 5;
    private bool IsLargeWaypoint;
    private float WaySize;
    private Vector3 PosWay2;
    private int NextWay;
    private bool IsParkWaypoint;
    private bool IsBezier;

    private void Awake()
    {
        Poolmanager = GetComponent<TrafficPoolManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        MaxDist = 250f;
        CreatePool();
        GetNearWaypoints();
    }

    // Update is called once per frame
    void Update()
    {
        CheckPlayerMoved();
    }
    private void CheckPlayerMoved()
    {
        timerToCheck += Time.deltaTime;

        // The movement test runs at most about once per second, and the timer resets after each
        // test whether or not a rescan happened.
        if (timerToCheck > DelayToCheck)
        {
            // LastUpdatedPosition starts at the origin, so a camera at (60, 0, 50) gives 110 > 100
            // and triggers a rescan on the first test.
            if (MathfUtils.ManhattanDistance(GTA2GameManager.instance.MainCameraTransform.position, LastUpdatedPosition) > NeededMovedDistance)
            {
                LastUpdatedPosition = GTA2GameManager.instance.MainCameraTransform.position;
                GetNearWaypoints();
            }
            timerToCheck = 0f;
        }
    }

    public void GetNearWaypoints()
    {
        nearWaypoints.Clear();

        for (int j = 0; j < TrafficPoolManager.instance.EnteredSectors.Count; j++)
        {
            for (int i = TrafficPoolManager.instance.EnteredSectors[j].WayPointsAttachedArray.Length - 1; i > -1; i--)
            {

                if (PathFinder.path[TrafficPoolManager.instance.EnteredSectors[j].WayPointsAttachedArray[i]].wayPointType == WaypointListItem.WayPointType.Car)
                {
                    Dist = MathfUtils.ChebyshevDistance(GTA2GameManager.instance.MainCameraTransform.position, PathFinder.path[TrafficPoolManager.instance.EnteredSectors[j].WayPointsAttachedArray[i]].position);
                    // Keeps waypoints whose Chebyshev distance is strictly between 50 and MaxDist,
                    // a square ring around the camera: 40 units away is too close, 120 is kept,
                    // 250 is dropped.
                    if (Dist > 50f && Dist < MaxDist)
                    {
                        nearWaypoints.Add(TrafficPoolManager.instance.EnteredSectors[j].WayPointsAttachedArray[i]);
                    }
                }
            }
        }

        // The spawn budget restarts at zero on every scan, but ParkedCars carries over and is only
        // adjusted per car in AfterSpawnCar.
        UsedCars = 0;
        SpawnCars();
    }

    private void CreatePool()
    {
        while (!EndedCreation)
        {
            // Cycles through the prefabs from the end, wrapping around until MaxCars exist; with 3
            // prefabs and MaxCars 5 it instantiates prefabs 2, 1, 0, 2, 1, then stops.
            for (int i = Poolmanager.TrafficCars.Length - 1; i > -1; i--)
            {
                if (CreatedCarscount < Poolmanager.MaxCars)
                {
                    InstantiatedObj = Instantiate(Poolmanager.TrafficCars[i]);
                    TrafficSystemCar TempCar = InstantiatedObj.GetComponent<TrafficSystemCar>();
                    TempCar.IsUsable = true;
                    Poolmanager.CarsToUse.Add(TempCar);
                    CreatedCarscount++;
                }
                else if (!EndedCreation)
                {
                    EndedCreation = true;
                    break;
                }
            }
        }
    }

    private void SpawnCars()
    {
        for (int i = 0; i < nearWaypoints.Count; i++)
        {
            if (UsedCars > Poolmanager.MaxCars - 1)
            {
                break;
            }

            if (PathFinder.path[nearWaypoints[i]].ParkWaypoint && ParkedCars > MaxParkedCars - 1)
            {
                continue;
            }

            // Searches the pool from its end for a usable car; visible cars are passed over so
            // nothing pops into view.
            for (int j = Poolmanager.CarsToUse.Count - 1; j > -1; j--)
            {
                if (Poolmanager.CarsToUse[j].IsUsable)
                {
                    if (Poolmanager.CarsToUse[j].carMeshRenderer.isVisible)
                    {
                        continue;
                    }
                    if (CheckWaypointSize(nearWaypoints[i], Poolmanager.CarsToUse[j].CarSizeZ))
                    {
                        // Park spots take only cars up to 6 units long; a longer car is skipped
                        // and the search moves on to the next pool entry.
                        if (IsParkWaypoint && Poolmanager.CarsToUse[j].CarSizeZ > 6f)
                        {
                            continue;
                        }
                        InstantiatedObj = Poolmanager.CarsToUse[j].gameObject;
                        AfterSpawnCar(InstantiatedObj, nearWaypoints[i], false);
                        // A wide non-park lane gets a second car from the next lower pool entry,
                        // placed halfway along the lane. The recheck sees NumberOfCars at 1, so
                        // after this pair the waypoint counts as full.
                        if (IsLargeWaypoint && !IsParkWaypoint)
                        {
                            j--;
                            if (j < 0)
                            {
                                break;
                            }
                            if (Poolmanager.CarsToUse[j].IsUsable)
                            {
                                if (Poolmanager.CarsToUse[j].carMeshRenderer.isVisible)
                                {
                                    break;
                                }

                                if (CheckWaypointSize(nearWaypoints[i], Poolmanager.CarsToUse[j].CarSizeZ))
                                {
                                    if (IsParkWaypoint && Poolmanager.CarsToUse[j].CarSizeZ > 6f)
                                    {
                                        continue;
                                    }
                                    InstantiatedObj = Poolmanager.CarsToUse[j].gameObject;
                                    AfterSpawnCar(InstantiatedObj, nearWaypoints[i], true);
                                }
                                break;
                            }
                        }
                    }
                    // Once a usable, off-screen car has been tried, the waypoint is done whether
                    // it fit or not; only the park-length skip goes on to another car.
                    break;
                }
            }
        }
    }
    private void AfterSpawnCar(GameObject Spawnedcar, int index, bool ExtraCar = false)
    {
        UsedCars++;
        TrafficSystemCar car = Spawnedcar.GetComponent<TrafficSystemCar>();

        car.myBody.useGravity = true;
        // Kinematic with zeroed velocities so the relocated body keeps no leftover motion.
        car.myBody.isKinematic = true;
        car.myBody.velocity = Vector3.zero;
        car.myBody.angularVelocity = Vector3.zero;
        car.bezierIndex = 1;

        // A car taken from a parking spot frees one slot of the MaxParkedCars allowance before
        // being reassigned.
        if (car.Parked)
        {
            ParkedCars--;
        }

        // Lane waypoints count their cars (full at 2); a park waypoint holds one car and the car
        // records that index.
        if (!IsParkWaypoint)
        {
            PathFinder.path[index].NumberOfCars++;
            car.Parked = false;
        }
        else
        {
            ParkedCars++;
            car.Parked = true;
            PathFinder.path[index].IsFilled = true;
            car.SpawnedWayPointIndex = index;
        }

        car.RandomizeColor();
        car.targetWaypoint = PathFinder.path[index];
        // The first car sits 1 unit above the waypoint facing PosWay2; a parked car takes the
        // waypoint's exact position and stored rotation.
        if (!ExtraCar)
        {
            car.SpawnedPos = car.targetWaypoint.position;
            if (!IsParkWaypoint)
            {
                Spawnedcar.transform.position = car.targetWaypoint.position + Vector3.up;
                Spawnedcar.transform.rotation = Quaternion.LookRotation(PosWay2 - Spawnedcar.transform.position);
            }
            else
            {
                Spawnedcar.transform.position = car.targetWaypoint.position;
                Spawnedcar.transform.eulerAngles = car.targetWaypoint.rotation;
            }
        }
        else
        {
            // The extra car goes halfway between the waypoint and PosWay2, or at bezier point 6
            // facing point 7 with bezierIndex set to match.
            if (!IsBezier)
            {
                Spawnedcar.transform.position = Vector3.Lerp(car.targetWaypoint.position, PosWay2, 0.5f) + Vector3.up;
                car.SpawnedPos = Spawnedcar.transform.position;
                if (!IsParkWaypoint)
                {
                    Spawnedcar.transform.rotation = Quaternion.LookRotation(PosWay2 - Spawnedcar.transform.position);
                }
                else
                {
                    Spawnedcar.transform.eulerAngles = car.targetWaypoint.rotation;
                }
            }
            else
            {
                //move car to bezier center
                Spawnedcar.transform.position = car.targetWaypoint.positionsBezier[6] + Vector3.up;
                car.SpawnedPos = Spawnedcar.transform.position;
                car.bezierIndex = 6;
                Spawnedcar.transform.rotation = Quaternion.LookRotation(car.targetWaypoint.positionsBezier[7] - Spawnedcar.transform.position);
            }
        }
        // Pending Invoke calls are cancelled and inicializado cleared before Inicializar, so the
        // reused car starts over from its new spot.
        car.CancelInvoke();
        car.inicializado = false;
        car.Inicializar();
    }
    /// <summary>
    /// Returns whether a car of length carSize fits, setting IsParkWaypoint and IsLargeWaypoint,
    /// and for lane waypoints also IsBezier and PosWay2.
    /// </summary>
    private bool CheckWaypointSize(int waypointIndex, float carSize)//pass the size of the checked car
    {
        IsParkWaypoint = PathFinder.path[waypointIndex].ParkWaypoint;
        if (IsParkWaypoint)
        {
            // An empty park spot accepts any car and is never large; SpawnCars applies the length
            // limit.
            if (PathFinder.path[waypointIndex].IsFilled)
            {
                return false;
            }
            else
            {
                IsLargeWaypoint = false;
                return true;
            }
        }
        else if (PathFinder.path[waypointIndex].NumberOfCars >= 2)
        {
            return false;
        }
        IsBezier = PathFinder.path[waypointIndex].bezier;
        if (!IsBezier)
        {
            // The heading target falls back from next to right to left; -1 in all three is a dead
            // end and rejects the waypoint.
            NextWay = PathFinder.path[waypointIndex].next != -1 ? PathFinder.path[waypointIndex].next : PathFinder.path[waypointIndex].right;
            NextWay = NextWay != -1 ? NextWay : PathFinder.path[waypointIndex].left;
            if (NextWay == -1)
            {
                return false;
            }
            PosWay2 = PathFinder.path[NextWay].position;
        }
        else
        {
            PosWay2 = PathFinder.path[waypointIndex].positionsBezier[10];
        }
        WaySize = PathFinder.path[waypointIndex].WaySize;

        // WaySize must strictly exceed carSize; large means over four car lengths on a straight
        // lane, e.g. WaySize 20 is large for a 4.5 car (20 > 18) but not for a 5 car.
        if (WaySize > carSize)
        {
            if (!IsBezier)
            {
                if (WaySize > carSize * 4f)
                {
                    IsLargeWaypoint = true;
                }
                else
                {
                    IsLargeWaypoint = false;
                }
            }
            else
            {
                IsLargeWaypoint = false;
            }
            return true;
        }
        return false;
    }
}
