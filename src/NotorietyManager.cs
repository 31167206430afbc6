/*
 * Tracks one notoriety value, converts it into a wanted level and drives police spawning from that
 * level. Static calls such as RaiseNotorietyAction and AddNotoriety go through the single instance
 * set in Awake. They clamp the value and re-evaluate the level; a level change stops running
 * coroutines, updates the star icons and fires that level's UnityEvents. The public Summon methods
 * start coroutines that repeatedly place pooled cops, SWAT units, police cars or a tank on
 * waypoints 30 to 100 units from the player. Update lets the value decay once no raise has
 * happened for decayDelay seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NotorietyManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static member dereferences it, so none of them may be called before this
    /// component has woken.
    /// </summary>
    private static NotorietyManager instance = null;

    public enum NotorietyActions
    {
        Shot,
        CivilianKill,
        PoliceKill,
        FlagrantCrime,
        DestroyedCityObject,
        MissileLaunch,
        VIPKill,
        PunchOnTheFace,
        RunOver,
        MissionShot,
        DestroyATM,
        DestroySafeBox,
    }

    [System.Serializable]
    public struct NotorietyAction
    {
        public string label;
        /// <summary>
        /// Base amount for RaiseNotorietyAction; AddNotoriety randomises it to between 80 and 120
        /// percent of this figure.
        /// </summary>
        public float value;
    }

    [System.Serializable]
    public struct NotorietyConfigs
    {
        public float min;
        /// <summary>
        /// Upper clamp bound, and also the divisor that normalises the value before the curve is
        /// sampled.
        /// </summary>
        public float max;
        /// <summary>
        /// Maps value divided by max to a level number; the output is floored and used as an index
        /// into notorietyLevels, so it must stay within that array's bounds.
        /// </summary>
        public AnimationCurve notorietyCurve;
        /// <summary>
        /// Units removed per second while the current level decays.
        /// </summary>
        public float decaySpeed;
        /// <summary>
        /// Seconds that must pass after the latest AddNotoriety before decay begins.
        /// </summary>
        public float decayDelay;
    }

    [System.Serializable]
    public struct NotorietyLevel
    {
        public string label;
        /// <summary>
        /// When false, Update never lowers the value while this level is current.
        /// </summary>
        public bool decays;
        /// <summary>
        /// Fired on every change into this level, before OnRaisedTo or OnLoweredTo.
        /// </summary>
        public UnityEvent OnLevelEntered;
        public UnityEvent OnRaisedTo;
        public UnityEvent OnLoweredTo;
    }

    public NotorietyConfigs notorietyConfigs;
    /// <summary>
    /// Indexed by level number; entry 0 is the starting level because levelCache starts at 0.
    /// </summary>
    public NotorietyLevel[] notorietyLevels;
    /// <summary>
    /// Indexed by the integer value of NotorietyActions, so entry order must match the enum.
    /// </summary>
    public NotorietyAction[] notorietyActions;

    /// <summary>
    /// Current notoriety; SetNotoriety keeps it within min and max.
    /// </summary>
    private float notorietyValue;
    /// <summary>
    /// Level index last applied by RaiseNotorietyEvents; the summon coroutines read it for their
    /// caps and their exit conditions.
    /// </summary>
    private int levelCache;
    /// <summary>
    /// Time.timeSinceLevelLoad of the latest AddNotoriety, used to measure the decay delay.
    /// </summary>
    private float lastRaise;
    private CanvasController mainCanvas;

    /// <summary>
    /// Compared against the per-level cap in SummonPoliceCarCoroutine; this class only reads it.
    /// </summary>
    public static int ActivePoliceCars;
    private Vector3 worldCenter;
    private GameObject policeChopper;
    private GameObject cop;

    /// <summary>
    /// Level record for levelCache, read by Update to check whether decay applies.
    /// </summary>
    private static NotorietyLevel currentLevel
    {
        get { return instance.notorietyLevels[instance.levelCache]; }
    }

    private void Awake()
    {
        instance = this;
        mainCanvas = FindObjectOfType<CanvasController>();
        // Requires a child named WorldCenter; its position sets the direction in which the
        // helicopter is placed.
        worldCenter = transform.Find("WorldCenter").position;
    }

    private void Update()
    {
        // Example: with decayDelay 5 and the last raise at 10 s, decay starts after 15 s; with
        // decaySpeed 2 the value then drops 2 per second, and SetNotoriety may lower the level as
        // it falls.
        if (currentLevel.decays && Time.timeSinceLevelLoad - lastRaise > notorietyConfigs.decayDelay)
        {
            ReduceNotoriety(instance.notorietyConfigs.decaySpeed * Time.deltaTime);
        }
    }

    public static void SetNotoriety(float notoriety)
    {
        // Clamping before the value is stored keeps it in range for every caller, including decay
        // that would otherwise drop below min.
        notoriety = Mathf.Clamp(notoriety, instance.notorietyConfigs.min, instance.notorietyConfigs.max);
        instance.notorietyValue = notoriety;
        // Runs on every change, but events fire only when the floored level differs from the
        // cached one.
        RaiseNotorietyEvents();
    }
    
    public static void AddNotoriety(float notoriety)
    {
        // Recording the time restarts the decay delay even when the clamp leaves the value
        // unchanged at max.
        instance.lastRaise = Time.timeSinceLevelLoad;
        // Example: a notoriety of 10 adds a random amount between 8 and 12.
        SetNotoriety(instance.notorietyValue + UnityEngine.Random.Range(notoriety * 0.8f, notoriety * 1.2f));
    }
    
    public static void ReduceNotoriety(float notoriety)
    {
        SetNotoriety(instance.notorietyValue - notoriety);
    }

    public static void RaiseNotorietyAction(NotorietyActions action)
    {
        AddNotoriety(instance.notorietyActions[(int) action].value);
    }

    public static int GetNotorietyLevel()
    {
        return instance.levelCache;
    }

    public static int EvalNotorietyLevel()
    {
        // Example: with max 100 and value 45 the curve is sampled at 0.45; if it returns 2.7 the
        // level is 2.
        return Mathf.FloorToInt(instance.notorietyConfigs.notorietyCurve.Evaluate(instance.notorietyValue / instance.notorietyConfigs.max));
    }

    public static float GetNotorietyValue()
    {
        return instance.notorietyValue;
    }

    private static void RaiseNotorietyEvents()
    {
        var newLevel = EvalNotorietyLevel();
        if (instance.levelCache != newLevel)
        {
            // Ends every summon loop started for the previous level, so a loop keeps running only
            // if the new level's events start it again.
            instance.StopAllCoroutines();
            if (instance.notorietyLevels[newLevel].OnLevelEntered != null)
                instance.notorietyLevels[newLevel].OnLevelEntered.Invoke();
            // Raising enables stars 0 to newLevel minus 1; for example, going from 1 to 3 enables
            // stars 0, 1 and 2.
            if (newLevel > instance.levelCache)
            {
                for (int i = 0; i < newLevel; i++)
                {
                    instance.mainCanvas.PoliceStars[i].enabled = true;
                }
                instance.notorietyLevels[newLevel].OnRaisedTo.Invoke();
            }
            else
            {
                // Lowering disables stars from newLevel up to index 4; for example, dropping to 1
                // turns off stars 1 to 4 and leaves star 0 on.
                for (int i = newLevel; i < 5; i++)
                {
                    instance.mainCanvas.PoliceStars[i].enabled = false;
                }
                instance.notorietyLevels[newLevel].OnLoweredTo.Invoke();
            }

            // Updated last, so the comparisons above still see the previous level.
            instance.levelCache = newLevel;
        }
    }

    /// <summary>
    /// Clears the alert flag, pacifies police cars and pedestrians, then removes the helicopter,
    /// the tank and every force-spawned cop and police car.
    /// </summary>
    public void ResetPoliceAlert()
    {
        PoliceBehaviour.Alerted = false;
        AIPoliceCar.PacifyPoliceCars();
        NavmeshPedestrianController.PacifyPedestrians();
        HidePoliceChopper();
        HideForcedSpawnedCops();
        HideTanks();
        HidePoliceCars();
    }

    public void TriggerPoliceAlert()
    {
        PoliceBehaviour.Alerted = true;
    }

    public void SummonPolice()
    {
        StartCoroutine(SummonPoliceCoroutine());
    }

    public void SummonSWAT()
    {
        StartCoroutine(SummonSWATCoroutine());
    }

    [ContextMenu("Test Summon PoliceCar")]
    public void SummonPoliceCar()
    {
        StartCoroutine(SummonPoliceCarCoroutine());
    }

    [ContextMenu("Test Summon Chopper")]
    public void SummonPoliceChopper()
    {
        // Uses the pool call without a reuse rule, so nothing is placed if the helicopter slot is
        // still active.
        policeChopper = PoolingManager.Instantiate(PooledObjectType.PoliceChopper);
        if (policeChopper != null)
        {
            Vector3 direction = (worldCenter - ThirdPersonPlayerController.PlayerTransform.position).normalized;
            NavMeshHit hit;
            // Looks for a NavMesh point within 100 units of the spot 500 units from the player
            // toward WorldCenter, limited to area mask 8; if none is found, the helicopter stays
            // enabled wherever the pool left it.
            if (NavMesh.SamplePosition(ThirdPersonPlayerController.PlayerTransform.position + direction * 500f, out hit, 100f, 8))
            {
                Debug.DrawLine(hit.position, hit.position + Vector3.up*1000, Color.red, 10);
                // Placed 150 units above the sampled ground point.
                policeChopper.transform.position = hit.position + Vector3.up * 150;
            }
        }
    }

    public void HideForcedSpawnedCops()
    {
        // Iterating from the end keeps the loop valid if Despawn removes entries from the list.
        for (int i = PoliceBehaviour.ForcedSpawnedCops.Count - 1; i >= 0; i--)
        {
            PoliceBehaviour.ForcedSpawnedCops[i].Despawn();
        }
    }

    public void HidePoliceCars()
    {
        for (int i = AIPoliceCar.ForcedSpawnedCopCars.Count - 1; i >= 0; i--)
        {
            AIPoliceCar.ForcedSpawnedCopCars[i].Despawn();
        }
    }
    
    public void HideTanks()
    {
        if (PoliceTank.ForcedSpawnedTank != null)
            PoliceTank.ForcedSpawnedTank.Despawn();
    }
    
    public void HidePoliceChopper()
    {
        if (policeChopper != null)
            policeChopper.SetActive(false);
    }

    public void SummonPoliceTank()
    {
        StartCoroutine(SummonPoliceTankCoroutine());
    }


    /// <summary>
    /// Every 15 seconds, tries up to 10 random waypoints in the active sectors and places one
    /// pooled cop on the first pedestrian waypoint that passes the distance check. The loop has no
    /// exit condition, so only StopAllCoroutines ends it, and that runs on each level change.
    /// </summary>
    public IEnumerator SummonPoliceCoroutine()
    {
        // Waits one frame before the first attempt.
        yield return null;

        while (true)
        {
            if (TrafficPoolManager.ActiveSectors.Count > 0)
            {
                for (int attempts = 0; attempts < 10; attempts++)
                {
                    int sectorid = UnityEngine.Random.Range(0, TrafficPoolManager.ActiveSectors.Count);
                    int waypointIndex = UnityEngine.Random.Range(0, TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray.Length);
                    //if W is a walk waypoint and outside the player visibility range.
                    if (PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].wayPointType == WaypointListItem.WayPointType.People)
                    {
                        float mydist = MathfUtils.ChebyshevDistance(PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].position,
                            ThirdPersonPlayerController.PlayerTransform.position);
                        // Chebyshev distance takes the largest per-axis difference; for example, a
                        // waypoint 20 units along x from the player is skipped, and one 60 units
                        // along x and 10 along z is accepted.
                        if (mydist >= 30 && mydist <= 100)
                        {
                            // ForceSpawnMethod lets the pool recycle a dead or distant cop when
                            // the next slot is busy.
                            cop = PoolingManager.Instantiate(PooledObjectType.Cop, ForceSpawnMethod);
                            if (cop != null)
                            {
                                cop.transform.position = PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].position;
                                cop.GetComponent<PoliceBehaviour>().IsForcedSpawned = true;
                                // Places at most one unit per cycle; a rejected waypoint or a null
                                // from the pool moves on to another random attempt.
                                break;
                            }
                        }
                    }
                }
            }
            yield return wait15;
        }
    }

    /// <summary>
    /// Cached, so each cycle reuses the same wait object instead of allocating a new one.
    /// </summary>
    private WaitForSeconds wait15 = new WaitForSeconds(15);
    
    /// <summary>
    /// Places SWAT units the same way as SummonPoliceCoroutine, but the loop ends once the level is
    /// 1 or lower, checked every 15 seconds.
    /// </summary>
    public IEnumerator SummonSWATCoroutine()
    {
        yield return null;

        while (levelCache > 1)
        {
            if (TrafficPoolManager.ActiveSectors.Count > 0)
            {
                for (int attempts = 0; attempts < 10; attempts++)
                {
                    int sectorid = UnityEngine.Random.Range(0, TrafficPoolManager.ActiveSectors.Count);
                    int waypointIndex = UnityEngine.Random.Range(0, TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray.Length);
                    //if W is a walk waypoint and outside the player visibility range.
                    if (PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].wayPointType == WaypointListItem.WayPointType.People)
                    {
                        float mydist = MathfUtils.ChebyshevDistance(PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].position,
                            ThirdPersonPlayerController.PlayerTransform.position);
                        if (mydist >= 30 && mydist <= 100)
                        {
                            cop = PoolingManager.Instantiate(PooledObjectType.SWAT, ForceSpawnMethod);
                            if (cop != null)
                            {
                                cop.transform.position = PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].position;
                                cop.GetComponent<PoliceBehaviour>().IsForcedSpawned = true;
                                break;
                            }
                        }
                    }
                }
            }
            yield return wait15;
        }
    }
    
    /// <summary>
    /// Every 2 seconds, while fewer police cars are active than the current level's cap, tries to
    /// place one on a car waypoint that is not a parking waypoint, 30 to 100 units from the player,
    /// facing along the road.
    /// </summary>
    public IEnumerator SummonPoliceCarCoroutine()
    {
        // All six entries are 3, so the cap is three cars at every level index from 0 to 5.
        var maxCars = new[] {3, 3, 3, 3, 3, 3};
        yield return null;

        while (true)
        {
            if (TrafficPoolManager.ActiveSectors.Count > 0 && ActivePoliceCars < maxCars[levelCache])
            {
                for (int attempts = 0; attempts < 10; attempts++)
                {
                    int sectorid = UnityEngine.Random.Range(0, TrafficPoolManager.ActiveSectors.Count);
                    int waypointIndex = UnityEngine.Random.Range(0, TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray.Length);
                    if (PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].wayPointType == WaypointListItem.WayPointType.Car
                        && !PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].ParkWaypoint)
                    {
                        float mydist = MathfUtils.ChebyshevDistance(PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].position,
                            ThirdPersonPlayerController.PlayerTransform.position);
                        if (mydist >= 30 && mydist <= 100)
                        {
                            cop = PoolingManager.Instantiate(PooledObjectType.PoliceCar, ForceSpawnMethod);
                            if (cop != null)
                            {
                                cop.GetComponent<AIPoliceCar>().IsForcedSpawned = true;
                                var pos = PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].position;
                                Vector3 dir;
                                // Faces the car toward the next waypoint, or else the right
                                // branch, or else the left branch, or failing all three toward the
                                // player.
                                if (PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].next != -1)
                                {
                                    dir = PathFinder.path[PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].next].position;
                                }
                                else if (PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].right != -1)
                                {
                                    dir = PathFinder.path[PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].right].position;
                                }
                                else if (PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].left != -1)
                                {
                                    dir = PathFinder.path[PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].left].position;
                                }
                                else
                                {
                                    dir = ThirdPersonPlayerController.PlayerTransform.position;
                                }

                                RaycastHit hit;
                                // Casts a ray from 5 units above the waypoint, 6 units long,
                                // against layer mask 768; the car is kept only if it hits Terrain,
                                // and is otherwise deactivated again, which frees its pool slot.
                                if (Physics.Raycast(pos + Vector3.up * 5, Vector3.down, out hit, 6, 768))
                                {
                                    if (hit.transform.gameObject.layer == (int)Layers.Terrain)
                                    {
                                        cop.transform.position = pos;
                                        cop.transform.rotation = Quaternion.LookRotation(dir - pos, Vector3.up);
                                    }
                                    else
                                    {
                                        cop.SetActive(false);
                                    }
                                }
                                else
                                {
                                    cop.SetActive(false);
                                }

                                // Breaks after any object comes back from the pool, even one that
                                // was just deactivated, so there is at most one placement per
                                // cycle.
                                break;
                            }
                        }
                    }
                }
            }
            yield return wait2;
        }
    }

    private WaitForSeconds wait2 = new WaitForSeconds(2);

    /// <summary>
    /// Reuse rule passed to the pool when the next slot is busy: an instance qualifies if its
    /// HealthHandler reports it dead, or if it is more than 100 units (Chebyshev) from the player.
    /// </summary>
    public bool ForceSpawnMethod(GameObject g)
    {
        Debug.DrawLine(g.transform.position, g.transform.position + Vector3.up*100, Color.green, 10);
        if (!g.GetComponentInChildren<HealthHandler>().IsAlive ||
            MathfUtils.ChebyshevDistance(g.transform.position, ThirdPersonPlayerController.PlayerTransform.position) > 100)
        {
            Debug.DrawLine(g.transform.position, g.transform.position + Vector3.up*100, Color.yellow, 10);
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Runs only while the level is above 4 and retries every 30 seconds. It uses the pool call
    /// without a reuse rule, so a tank slot that is still active is never recycled. It also gives
    /// the tank's traffic controller the chosen neighbouring waypoint as its target.
    /// </summary>
    public IEnumerator SummonPoliceTankCoroutine()
    {
        yield return null;

        while (levelCache > 4)
        {
            if (TrafficPoolManager.ActiveSectors.Count > 0)
            {
                for (int attempts = 0; attempts < 10; attempts++)
                {
                    int sectorid = UnityEngine.Random.Range(0, TrafficPoolManager.ActiveSectors.Count);
                    int waypointIndex = UnityEngine.Random.Range(0, TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray.Length);
                    if (PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].wayPointType == WaypointListItem.WayPointType.Car
                        && !PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].ParkWaypoint)
                    {
                        float mydist = MathfUtils.ChebyshevDistance(PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].position,
                            ThirdPersonPlayerController.PlayerTransform.position);
                        if (mydist >= 30 && mydist <= 100)
                        {
                            cop = PoolingManager.Instantiate(PooledObjectType.PoliceTank);
                            if (cop != null)
                            {
                                cop.GetComponent<PoliceTank>().IsForcedSpawned = true;
                                var pos = PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].position;
                                Vector3 dir;
                                if (PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].next != -1)
                                {
                                    dir = PathFinder.path[PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].next].position;
                                    cop.GetComponent<TrafficSystemCar>().targetWaypoint = PathFinder.path[PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].next];
                                }
                                else if (PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].right != -1)
                                {
                                    dir = PathFinder.path[PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].right].position;
                                    cop.GetComponent<TrafficSystemCar>().targetWaypoint = PathFinder.path[PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].right];
                                }
                                else if (PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].left != -1)
                                {
                                    dir = PathFinder.path[PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].left].position;
                                    cop.GetComponent<TrafficSystemCar>().targetWaypoint = PathFinder.path[PathFinder.path[TrafficPoolManager.ActiveSectors[sectorid].WayPointsAttachedArray[waypointIndex]].left];
                                }
                                else
                                {
                                    dir = ThirdPersonPlayerController.PlayerTransform.position;
                                }

                                // Unlike the police car placement, there is no ground raycast
                                // here; the tank is always placed on the waypoint.
                                cop.transform.position = pos;
                                cop.transform.rotation = Quaternion.LookRotation(dir - pos, Vector3.up);
                                break;
                            }
                        }
                    }
                }
            }
            yield return wait30;
        }
    }
    
    private WaitForSeconds wait30 = new WaitForSeconds(30);
}
