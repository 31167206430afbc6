/*
 * Steers an enemy toward cover spots on CoverSurface objects and publishes the result as a target
 * position and a direction vector. Update picks one of three modes from the flags. While inCover
 * it waits until its spot loses sight of the target, and while inBackupPosition it trails the
 * target. Otherwise it follows its NavMeshAgent path and replans through NewChangeCover. Occupancy
 * is shared through the taken and backupTaken flags in the surfaces' positions arrays, so choosing
 * a new spot goes through ReleasePosition before the new spot is flagged.
 */
using UnityEngine.AI;
using UnityEngine;

public class CoverSearcher : MonoBehaviour
{
    public delegate void OnPositionChanged();

    public Vector3 position;
    /// <summary>
    /// Movement vector for this frame: a normalized heading, the agent's desired velocity, or zero
    /// when the unit should stand still.
    /// </summary>
    public Vector3 direction;

    /// <summary>
    /// Index into currentSurface.positions. It is -1 until a spot is chosen, and ReleasePosition
    /// leaves it unchanged.
    /// </summary>
    public int currentPosition = -1;
    public CoverSurface currentSurface;

    public bool inCover;
    public bool isBackup;

    public bool inBackupPosition;

    public LayerMask coverLayers;

    new private Transform transform;

    /// <summary>
    /// 0 means no stepping direction is chosen yet. FindNextPosition and FindNextBackupPosition
    /// then fix it at -1 or +1 and keep walking that way around the ring of spots.
    /// </summary>
    private int surfaceDirection;
    
    public OnPositionChanged onPositionChanged;

    private NavMeshAgent agent;

    private Vector3 backupPosA, backupPosB;

    void Awake()
    {
        Init();
    }

    void Start()
    {

    }

    public void Init()
    {
        agent = GetComponent<NavMeshAgent>();

        transform = GetComponent<Transform>();
        position = transform.position;
        ReleasePosition();
    }

    void Update()
    {
        if (inCover) UpdateCover();
        else if (inBackupPosition) UpdateBackup();
        else NewUpdateMovement();
    }

    /// <summary>
    /// Needs currentSurface and a valid currentPosition. When the surface has no free backup spots,
    /// the unit replans as an ordinary cover seeker instead.
    /// </summary>
    public void EnterBackup()
    {
        if (currentSurface.AvailableBackupSpots <= 0)
        {
            NewChangeCover();
            return;
        }

        inBackupPosition = true;

        // Heads diagonally between the spot's forward and lateral. Forward (0,0,1) and lateral
        // (1,0,0) lerp to (0.5,0,0.5), which normalizes to about (0.71,0,0.71), and backupPosA
        // lies one unit out along that line.
        Vector3 dir = Vector3.Lerp(currentSurface.positions[currentPosition].forward, currentSurface.positions[currentPosition].lateral, 0.5f).normalized;

        backupPosA = currentSurface.positions[currentPosition].position + dir;

        Ray ray = new Ray(backupPosA, dir);
        RaycastHit hit;

        // If the ray hits something within 4 units, backupPosB stops 0.6 short of the hit point,
        // and it falls back onto backupPosA when the two are less than 1 apart. When nothing is
        // hit, backupPosB lies 2 units further out.
        if (Physics.Raycast(ray, out hit, 4))
        {
            backupPosB = hit.point - dir * 0.6f;

            if (Cover.ManhatanDistance(backupPosA, backupPosB) < 1)
            {
                backupPosB = backupPosA;
            }
        }
        else
        {
            backupPosB = backupPosA + dir * 2;
        }

        currentSurface.positions[currentPosition].backupTaken = true;

        position = CoverSurface.target.position;
        direction = (position - transform.position).normalized;
    }

    public void UpdateBackup()
    {
        UpdateFollowTarget();
    }

    public void UpdateCover()
    {
        // isTargetVisible is recomputed by the surface's periodic evaluation. The agent may have
        // been switched off on arrival, so it is re-enabled before NewChangeCover sets a
        // destination.
        if (!currentSurface.positions[currentPosition].isTargetVisible)
        {
            agent.enabled = true;

            NewChangeCover();
        }
    }


    /// <summary>
    /// Acts only within a Manhattan distance of 1 from position. With no surface or no free
    /// shooting spot it calls ChangeCover. A spot value of 0 means the spot sees the target, so the
    /// unit settles there or enters backup. Otherwise it steps to a neighbouring spot.
    /// </summary>
    public void UpdateMovement()
    {
        float dist = Cover.ManhatanDistance(transform.position, position);

        if (dist < 1)
        {
            if (currentSurface == null || currentSurface.AvailableShootingSpots <= 0)
            {
                ChangeCover();
            }
            else if (currentSurface.positions[currentPosition].value == 0)
            {
                if (isBackup)
                {
                    EnterBackup();
                }
                else
                {
                    //enter cover and release movement controll to other script
                    inCover = true;
                    direction = Vector3.zero;
                }
            }
            else
            {
                if (isBackup)
                    FindNextBackupPosition();
                else
                    NewFindNextPosition();
            }
        }
    }

    /// <summary>
    /// elapsed counts time spent without a surface. Once it reaches maxTime, every frame without a
    /// surface calls NewChangeCover.
    /// </summary>
    private float elapsed;
    float maxTime = 1;

    public void NewUpdateMovement()
    {
        if (currentSurface == null)
        {
            elapsed += Time.deltaTime;

            if (elapsed >= maxTime)
            {
                NewChangeCover();
            }
        }

        if (agent.hasPath)
        {
            if (currentSurface != null)
            {
                // The free-spot count comes from the surface's last evaluation, and once it drops
                // below 1 the chosen spot is abandoned.
                if (currentSurface.AvailableShootingSpots < 1)
                {
                    NewChangeCover();
                    return;
                }

                if (agent.remainingDistance <= agent.stoppingDistance)
                {
                    inCover = true;
                    agent.enabled = false;
                    direction = Vector3.zero;
                }
                else
                {
                    direction = agent.desiredVelocity;
                }
            }
            else
            {
                // No surface means NewChangeCover sent the agent straight at the target, and the
                // unit stops once within stopping distance.
                direction = agent.desiredVelocity;

                if (agent.remainingDistance <= agent.stoppingDistance)
                {
                    direction = Vector3.zero;
                }
                else
                {
                    direction = agent.desiredVelocity;
                }


            }
        }
        else
        {
            NewChangeCover();
        }
    }

    private void UpdateFollowTarget()
    {
        // Within a Manhattan distance of 5 the unit stands still, and beyond that it heads
        // straight for the target. position is refreshed to the target in both cases, so the next
        // frame measures against the target's new location.
        float dist = Cover.ManhatanDistance(transform.position, position);

        if (dist < 5)
        {
            //follow a same distance from target
            direction = Vector3.zero;
            position = CoverSurface.target.position;
        }
        else
        {
            position = CoverSurface.target.position;
            direction = (position - transform.position).normalized;
        }
    }

    /// <summary>
    /// Moves to the sibling with the lowest value. On static surfaces the evaluation sets that
    /// value to the path length to a spot that sees the target. With sibling values 5000, 3.2 and 0
    /// the last one wins. next stays -1 when no sibling value is below float.MaxValue, for example
    /// when there are no siblings.
    /// </summary>
    private void NewFindNextPosition()
    {
        float dist = float.MaxValue;
        int next = -1;

        for (int i = 0; i < currentSurface.positions[currentPosition].siblings.Length; i++)
        {
            Debug.DrawLine(currentSurface.positions[currentSurface.positions[currentPosition].siblings[i]].position, currentSurface.positions[currentSurface.positions[currentPosition].siblings[i]].position + Vector3.up * 100, Color.blue, 10);

            if (currentSurface.positions[currentSurface.positions[currentPosition].siblings[i]].value < dist)
            {
                next = currentSurface.positions[currentPosition].siblings[i];
                dist = currentSurface.positions[next].value;  
            }
        }

        if (next != -1)
        {
            // The destination is stepped back along the spot's forward and out along its lateral,
            // the same offset NewChangeCover uses. The old spot is freed before the new one is
            // flagged.
            position = currentSurface.positions[next].position - currentSurface.positions[next].forward + currentSurface.positions[next].lateral;
            direction = (position - transform.position).normalized;
            currentSurface.positions[currentPosition].taken = false;
            currentPosition = next;
            currentSurface.positions[currentPosition].taken = true;

            Debug.DrawLine(transform.position, transform.position + Vector3.up, Color.red, 10);
            Debug.DrawLine(transform.position, position, Color.green, 10);
        }
    }

    /// <summary>
    /// Walks a ring of eight spots, indices 0 to 7. On the first step it compares both neighbours,
    /// and the previous one wins when its value is lower and it is free, or when the next one is
    /// taken. Index 0 uses 1 as both neighbours, while index 7 wraps forward to 0. Later steps keep
    /// the same direction, wrapping 7 to 0 and -1 to 7, without checking taken.
    /// </summary>
    private void FindNextPosition()
    {
        if (surfaceDirection == 0)
        {
            int prevPos = currentPosition > 0 ? currentPosition - 1 : currentPosition + 1;
            int nextPos = currentPosition < 7 ? currentPosition + 1 : 0;

            if ((currentSurface.positions[prevPos].value < currentSurface.positions[nextPos].value && !currentSurface.positions[prevPos].taken) || currentSurface.positions[nextPos].taken)
            {
                position = currentSurface.positions[prevPos].position + currentSurface.positions[prevPos].forward + currentSurface.positions[prevPos].lateral;
                direction = (position - transform.position).normalized;
                currentSurface.positions[currentPosition].taken = false;
                currentPosition = prevPos;
                currentSurface.positions[currentPosition].taken = true;

                surfaceDirection = -1;
            }
            else
            {
                position = currentSurface.positions[nextPos].position + currentSurface.positions[nextPos].forward + currentSurface.positions[nextPos].lateral;
                direction = (position - transform.position).normalized;
                currentSurface.positions[currentPosition].taken = false;
                currentPosition = nextPos;
                currentSurface.positions[currentPosition].taken = true;

                surfaceDirection = 1;
            }

            if (onPositionChanged != null)
                onPositionChanged();
        }
        else
        {
            int _next = currentPosition + surfaceDirection;

            if (_next < 0) _next = 7;
            else if (_next > 7) _next = 0;

            position = currentSurface.positions[_next].position + currentSurface.positions[_next].forward + currentSurface.positions[_next].lateral;
            direction = (position - transform.position).normalized;
            currentSurface.positions[currentPosition].taken = false;
            currentPosition = _next;
            currentSurface.positions[currentPosition].taken = true;

            if (onPositionChanged != null)
                onPositionChanged();
        }
    }

    /// <summary>
    /// Same ring walk as FindNextPosition, but the first-step choice looks at backupTaken, while
    /// the moves still switch the taken flags.
    /// </summary>
    private void FindNextBackupPosition()
    {
        if (surfaceDirection == 0)
        {
            int prevPos = currentPosition > 0 ? currentPosition - 1 : currentPosition + 1;
            int nextPos = currentPosition < 7 ? currentPosition + 1 : 0;

            if ((currentSurface.positions[prevPos].value < currentSurface.positions[nextPos].value && !currentSurface.positions[prevPos].backupTaken) || currentSurface.positions[nextPos].backupTaken)
            {
                position = currentSurface.positions[prevPos].position + currentSurface.positions[prevPos].forward + currentSurface.positions[prevPos].lateral;
                direction = (position - transform.position).normalized;
                currentSurface.positions[currentPosition].taken = false;
                currentPosition = prevPos;
                currentSurface.positions[currentPosition].taken = true;

                surfaceDirection = -1;
            }
            else
            {
                position = currentSurface.positions[nextPos].position + currentSurface.positions[nextPos].forward + currentSurface.positions[nextPos].lateral;
                direction = (position - transform.position).normalized;
                currentSurface.positions[currentPosition].taken = false;
                currentPosition = nextPos;
                currentSurface.positions[currentPosition].taken = true;

                surfaceDirection = 1;
            }

            if (onPositionChanged != null)
                onPositionChanged();
        }
        else
        {
            int _next = currentPosition + surfaceDirection;

            if (_next < 0) _next = 7;
            else if (_next > 7) _next = 0;

            position = currentSurface.positions[_next].position + currentSurface.positions[_next].forward + currentSurface.positions[_next].lateral;
            direction = (position - transform.position).normalized;
            currentSurface.positions[currentPosition].taken = false;
            currentPosition = _next;
            currentSurface.positions[currentPosition].taken = true;

            if (onPositionChanged != null)
                onPositionChanged();
        }
    }

    /// <summary>
    /// One buffer shared by every CoverSearcher. Each ChangeCover call overwrites it, and only the
    /// count that call returns says how many entries belong to it.
    /// </summary>
    private static CoverSurface[] covers = new CoverSurface[50];

    /// <summary>
    /// Frees the current spot first so it can be chosen again, then scans the surfaces in
    /// Cover.NearPlayer, which CoverSurface fills from its trigger. Only static surfaces with free
    /// shooting spots count. Among their free spots that see the target, the nearest by Chebyshev
    /// distance wins. onPositionChanged fires at each improvement, so it may fire several times in
    /// one call.
    /// </summary>
    public void NewChangeCover()
    {
        float dist = float.MaxValue, d;
        Vector3 myPos = transform.position;

        bool someCover = false;

        ReleasePosition();

        for (int i = 0; i < Cover.NearPlayer.Count; i++)
        {
            if (Cover.NearPlayer[i].AvailableShootingSpots > 0 && Cover.NearPlayer[i].mode == CoverSurface.Mode.Static)
            {
                for (int j = 0; j < Cover.NearPlayer[i].positions.Length; j++)
                {
                    if (Cover.NearPlayer[i].positions[j].isTargetVisible && !Cover.NearPlayer[i].positions[j].taken)
                    {
                        d = MathfUtils.ChebyshevDistance(myPos, Cover.NearPlayer[i].positions[j].position);

                        if (d < dist)
                        {
                            currentSurface = Cover.NearPlayer[i];

                            isBackup = false;
                            currentPosition = j;

                            position = currentSurface.positions[currentPosition].position;
                            dist = d;

                            someCover = true;

                            if (onPositionChanged != null)
                                onPositionChanged();
                        }
                    }
                }
            }
        }

        surfaceDirection = 0;

        // A chosen spot at the world origin counts as no result. The destination and the taken
        // flag are set only when the agent is on the NavMesh; otherwise currentSurface is kept but
        // nothing is flagged.
        if (someCover && !position.Approximately(Vector3.zero))
        {
            if (agent.isOnNavMesh)
            {
                agent.SetDestination(position - currentSurface.positions[currentPosition].forward + currentSurface.positions[currentPosition].lateral);
                currentSurface.positions[currentPosition].taken = true;
            }
        }
        else
        {
            // With no cover the unit has no surface and walks straight at the target, stopping at
            // stopping distance in NewUpdateMovement.
            ReleasePosition();
            agent.SetDestination(CoverSurface.target.position);
        }
    }

    public void ChangeCover()
    {
        // Spots are judged from playerPos, one unit above this unit. When already in cover,
        // playerPos is pulled two units back against the spot's forward.
        Vector3 enemyPos = transform.position, playerPos = transform.position + Vector3.up;

        if (inCover)
        {
            playerPos -= currentSurface.positions[currentPosition].forward * 2;
        }

        int coverFound = Cover.FindCoversNonAlloc(enemyPos, 200, covers, (int)coverLayers), nearestCover, bestPosition;
        // Searches covers within 200 on coverLayers and takes the nearest one with shooting spots.
        // It first asks only that cover for its best spot, and widens to all found covers when
        // that cover has none. If no cover has shooting spots, it searches backup spots instead.
        nearestCover = Cover.NearestShootingCover(covers, enemyPos, 0, coverFound, Cover.ManhatanDistance);

        bool backup;

        if (nearestCover >= 0)
        {
            backup = false;

            Cover.GetBestPosition(covers, nearestCover, nearestCover + 1, playerPos, out nearestCover, out bestPosition, Cover.PlayerAndCoversRaycast);

            if (nearestCover < 0) 
            {
                  Cover.GetBestPosition(covers, 0, coverFound, playerPos, out nearestCover, out bestPosition, Cover.PlayerAndCoversRaycast);
            }
        }
        else
        {
            backup = true;
            Cover.GetBestBackupPosition(covers, 0, coverFound, playerPos, out nearestCover, out bestPosition, Cover.PlayerAndCoversRaycast);
        }


        // ReleasePosition runs only after a new spot is found, so a failed search keeps the
        // current spot. Backup picks are not flagged as taken.
        if (nearestCover >= 0)
        {
            ReleasePosition();

            isBackup = backup;
            currentSurface = covers[nearestCover];
            currentPosition = bestPosition;

            CoverPosition bestCoverPoisition = covers[nearestCover].positions[bestPosition];

            if (!isBackup)
                covers[nearestCover].positions[bestPosition].taken = true;

            position = bestCoverPoisition.position;
            direction = (position - enemyPos).normalized;

            if (onPositionChanged != null)
                onPositionChanged();

            Debug.DrawLine(transform.position, position, Color.red, 5);
            Debug.DrawLine(position, position + Vector3.up * 5, Color.green, 5);
        }

        surfaceDirection = 0;
    }

    /// <summary>
    /// Which flag is cleared depends on inBackupPosition, so this must run before that flag or
    /// currentSurface changes. Otherwise the old spot's flag stays set.
    /// </summary>
    public void ReleasePosition()
    {
        if (currentSurface != null)
        {
            if (inBackupPosition)
            {
                currentSurface.positions[currentPosition].backupTaken = false;
            }
            else
            {
                currentSurface.positions[currentPosition].taken = false;
            }

            currentSurface = null;
        }

        inBackupPosition = false;
        inCover = false;
    }
}
