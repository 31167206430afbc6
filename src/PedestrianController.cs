/*
 * Drives one pooled pedestrian along the waypoint graph in PathFinder.path. Inicializar resets its
 * state, places it on its first lane target and picks the next one; after that, Update runs
 * MoveChar each frame and LaneChangeHandler on multi-lane, non-bezier waypoints. MoveChar calls
 * CheckDistance, which calls SetTarget once the pedestrian is within 5 units; SetTarget picks a
 * random exit and ChangeLane turns that waypoint into a lane-offset target. Trigger contacts with
 * props start bench, journal, trash or tree actions through timed coroutines that end in
 * EndAction. Every 5 seconds a proximity check adds the pedestrian to or removes it from the
 * shared activeCharacters list, which ScarePedestrians reads.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PedestrianController : MonoBehaviour
{
    /// <summary>
    /// Waypoint currently walked toward; ChangeLane adds the lane offset to its position to build
    /// target, and the caller must set it before Inicializar.
    /// </summary>
    public WaypointListItem targetWaypoint;
    WaypointListItem lastWaypoint;
    /// <summary>
    /// Goal point in path coordinates; MoveChar subtracts PathFinder.Gameoffset to get
    /// correctedTarget in scene coordinates.
    /// </summary>
    Vector3 target;
    Vector3 correctedTarget;
    public bool alive;
    bool nextCalculated;
    /// <summary>
    /// distance holds the squared distance to correctedTarget set by CheckDistance, so a threshold
    /// of 25 means 5 units and 60 * 60 means 60 units.
    /// </summary>
    public float distance, angleToTarget, speedLerpTime, charSpeed;
    public bool stopChar;
    /// <summary>
    /// Signed lane index: 0 is the centre lane, which only odd lane counts use, and the sign picks
    /// the side; lanePosition is the matching sideways offset in world units.
    /// </summary>
    public int lane;
    float lanePosition;
    /// <summary>
    /// While true, ChangeLane keeps the current lane and lanePosition and only recomputes target at
    /// the new waypoint.
    /// </summary>
    bool sameConfig;
    public bool inicializado;
    /// <summary>
    /// Index of the next positionsBezier point to use as target while walking a bezier waypoint.
    /// </summary>
    public int bezierIndex;
    /// <summary>
    /// Shared by all pedestrians; only the isNear setter adds or removes entries.
    /// </summary>
    public static List<PedestrianController> activeCharacters = new List<PedestrianController>();
    Vector3 lastTarget;
    Vector3 correctedLastTarget;
    /// <summary>
    /// Distance between the new-lane target and lastTarget, used by LaneChangeHandler to normalise
    /// its interpolation.
    /// </summary>
    float totalDistance;
    float maneuverAngle;
    /// <summary>
    /// LaneChangeHandler considers a lane change only once this exceeds 150, and resets it to 0
    /// after each attempt.
    /// </summary>
    public float changeCounter;
    bool changingLane;
    [HideInInspector]
    public bool pathIsFree;
    int newLane;
    private Vector3 tempTarget;
    GameObject laneChangeSensor;
    float rotationSpeed = 1f;
    /// <summary>
    /// Absolute difference in rotation.x between the new target waypoint and its successor, clamped
    /// to 0–20; it keeps its old value when there is no successor.
    /// </summary>
    float angleeDif;
    public bool IsUsable;
    bool isnear;
    /// <summary>
    /// Assigning false removes this pedestrian from activeCharacters; assigning true adds it.
    /// </summary>
    public bool isNear
    {
        get { return isnear; }
        // Setting true again while already near keeps the single existing entry, so the periodic
        // near check lists each pedestrian at most once.
        set
        {
            isnear = value;
            if (!isnear) activeCharacters.Remove(this);
            else if (!activeCharacters.Contains(this)) activeCharacters.Add(this);
        }
    }
    public bool IsUsableToSpawnInCar = true;
    bool Scared;

    /// <summary>
    /// UsingProp is the prop currently claimed; LastProp is the prop whose action last started, and
    /// EndAction uses its type to choose the cleanup.
    /// </summary>
    private GTA2Props UsingProp;
    private GTA2Props LastProp;
    private Transform propTransform;

    public bool PeopleToPutIncar;

    private Rigidbody m_Rigidbody;            // The current rigidbody on this object.
    private ThirdPersonCharacter m_character; // A reference to the ThirdPersonCharacter on the object

    /// <summary>
    /// Only pedestrians currently listed as near the player are flagged; Scared raises their walk
    /// speed in MoveChar from 0.5 to 1 until Inicializar clears it.
    /// </summary>
    public static void ScarePedestrians()
    {
        for (int i = 0; i < activeCharacters.Count; i++)
        {
            activeCharacters[i].Scared = true;
        }
    }
    public GameObject coracaozin;
    private CapsuleCollider capsuleCollider;
    private SmoothTranslation smoothTranslation;
    private SmoothRotation smoothRotation;
    private AnimationActionsController actionsController;
    /// <summary>
    /// Sitting height is 80% of the standing collider height, e.g. 1.8 gives 1.44; the bench action
    /// swaps it in and EndAction restores it.
    /// </summary>
    float standingHeight;
    float sittingHeight;

    Transform rightHand;

    bool blockActions;


    GameObject postCard;

    public void Inicializar()
    {
        // Cancels any prop, unblock or mail coroutine left running from this object's previous
        // use.
        StopAllCoroutines();

        capsuleCollider = GetComponent<CapsuleCollider>();
        smoothTranslation = GetComponent<SmoothTranslation>();
        smoothRotation = GetComponent<SmoothRotation>();
        actionsController = GetComponent<AnimationActionsController>();

        standingHeight = capsuleCollider.height;
        sittingHeight = standingHeight * 0.8f;

        rightHand = GetComponent<Animator>().GetBoneTransform(HumanBodyBones.RightHand);

        if (postCard != null) Destroy(postCard);

        blockActions = false;

        m_Rigidbody = GetComponent<Rigidbody>();
        m_character = GetComponent<ThirdPersonCharacter>();

        Scared = false;
        lastWaypoint = null;
        changingLane = false;
        pathIsFree = false;
        m_Rigidbody.velocity = Vector3.zero;

        sameConfig = false;
        lane = 0;
        // Integer overload, so the start value is 0–59.
        changeCounter = UnityEngine.Random.Range(0, 60);
        alive = true;
        nextCalculated = false;
        // With lane reset to 0 and sameConfig false, this picks a fresh lane on the starting
        // waypoint and sets target, which the next line uses to place the pedestrian.
        ChangeLane(false);
        transform.position = target - PathFinder.Gameoffset;
        // Starting at 1 means a bezier start waypoint with more than two points continues at curve
        // point 1 instead of choosing an exit at once.
        bezierIndex = 1;
        SetTarget();
        charSpeed = targetWaypoint.speed;
        stopChar = false;
        m_Rigidbody.isKinematic = false;
        m_Rigidbody.useGravity = true;
        if (PlayerTransform == null) PlayerTransform = Camera.main.GetComponent<Transform>();
        inicializado = true;
    }

    /// <summary>
    /// Advances target either to the next point of the current bezier curve or to a randomly chosen
    /// exit waypoint. A waypoint with no exits deactivates the pedestrian. The retry loop ends
    /// because either next exists and choice 0 succeeds, or next is -1 and both turn choices skip
    /// their lane test.
    /// </summary>
    void SetTarget()
    {
        int end = -1;
        if(targetWaypoint.next == -1 && targetWaypoint.right == -1 && targetWaypoint.left == -1)
        {
            Desativar();
            return;
        }

        // Integer division makes CeilToInt a no-op in the lane tests below: with 3 lanes, lanes /
        // 2 is 1, so the outer lanes are -1 and 1.
        if ((!targetWaypoint.bezier) || (targetWaypoint.bezier && bezierIndex >= targetWaypoint.positionsBezier.Length - 1))
        {
            bezierIndex = 0;
            do
            {
                int randomChoice = UnityEngine.Random.Range(0, 3);
                switch (randomChoice)
                {
                    case 0:
                        end = targetWaypoint.next;
                        break;
                    case 1:
                        // A left turn is taken only from the leftmost lane, on a single-lane path,
                        // or when there is no straight exit. Taking it switches the pedestrian to
                        // lane 1.
                        if (lane == -Mathf.CeilToInt(targetWaypoint.lanes / 2) || targetWaypoint.lanes == 1 || (targetWaypoint.next == -1))
                        {
                            end = targetWaypoint.left;
                            if (end != -1)
                                lane = 1;
                        }
                        break;
                    case 2:
                        if (lane == Mathf.CeilToInt(targetWaypoint.lanes / 2) || targetWaypoint.lanes == 1 || (targetWaypoint.next == -1))
                        {
                            end = targetWaypoint.right;
                            if (end != -1)
                                lane = -1;
                        }
                        break;
                }


            } while (end == -1);

            // sameConfig ends up true only when both waypoints have the same lane count and the
            // old waypoint does not have exactly one turn exit and no straight exit.
            if (targetWaypoint.lanes == PathFinder.path[end].lanes)
            {
                sameConfig = true;
            }
            if (targetWaypoint.lanes != PathFinder.path[end].lanes || (targetWaypoint.next == -1 && targetWaypoint.right != -1 && targetWaypoint.left == -1) || (targetWaypoint.next == -1 && targetWaypoint.right == -1 && targetWaypoint.left != -1))
            {
                sameConfig = false;
            }
            lastWaypoint = targetWaypoint;
            targetWaypoint = PathFinder.path[end];
            if (targetWaypoint.next != -1)
            {
                angleeDif = targetWaypoint.rotation.x - PathFinder.path[targetWaypoint.next].rotation.x;
            }
            angleeDif = Mathf.Abs(angleeDif);
            angleeDif = Mathf.Clamp(angleeDif, 0f, 20f);
            // A non-bezier crossing waypoint gets no lane target of its own; the recursive call
            // continues from it at once, choosing an exit or, for a bezier crossing, its first
            // curve point.
            if (targetWaypoint.crossing)
            {
                SetTarget();
                return;
            }
            ChangeLane(false);
        }

        if (targetWaypoint.bezier && bezierIndex < targetWaypoint.positionsBezier.Length - 1)
        {
            // Offsets the curve point sideways by lanePosition, perpendicular to the segment
            // toward the next curve point, the same right-vector rule as GetRightVector.
            Vector3 posOffset = -Vector3.Cross((targetWaypoint.positionsBezier[bezierIndex + 1] - targetWaypoint.positionsBezier[bezierIndex]).normalized, Vector3.up);
            target = targetWaypoint.positionsBezier[bezierIndex] + (posOffset * lanePosition);
            bezierIndex++;
            nextCalculated = false;
        }

    }

    /// <summary>
    /// Chooses the lane for targetWaypoint and sets target to its position shifted sideways by
    /// lanePosition. forceLane adopts newLane from a lane change instead of a random pick. Even
    /// lane counts have no centre lane, so offsets are shifted by half a lane: with 4 lanes and
    /// laneDistance 2, lane -2 gives -(2·2 - 1) = -3 and lane 1 gives 1.
    /// </summary>
    void ChangeLane(bool forceLane)
    {
        if (targetWaypoint.lanes == 1)
        {
            // Single-lane waypoints use the centre line and return before any lane-change
            // bookkeeping.
            lane = 0;
            lanePosition = 0f;
            target = targetWaypoint.position;
            return;
        }
        if (forceLane )
        {
            lane = newLane;
        }
        if (targetWaypoint.lanes % 2 == 0)
        { 
            if (!sameConfig)
            {           
                 if (!forceLane)
                {
                    // Keeps the side the pedestrian was on: a positive lane gets a random lane
                    // from 1 to lanes/2, a negative lane one from -lanes/2 to -1, and lane 0 any
                    // nonzero lane.
                    if (lane > 0)
                    {
                        lane = 0;
                        while (lane == 0)
                        {

                            lane = UnityEngine.Random.Range(0 , targetWaypoint.lanes / 2 + 1);
                        }
                    }
                    else if (lane < 0)
                    {
                        lane = 0;
                        while (lane == 0)
                        {
                            lane = UnityEngine.Random.Range(-targetWaypoint.lanes / 2, 0);
                        }
                    }
                    else
                    {
                        while (lane == 0)
                        {
                            lane = UnityEngine.Random.Range(-targetWaypoint.lanes / 2, targetWaypoint.lanes / 2 + 1);
                        }
                    }
                }
                lanePosition = (Mathf.Sign(lane) * (targetWaypoint.laneDistance * (Mathf.Abs((float)lane)) - targetWaypoint.laneDistance / 2f));
            }

        }
        else
        {
            if (!sameConfig)
            {
                if (!forceLane)
                {
                    // Odd lane counts include the centre lane, so these picks may return 0, e.g. 0
                    // or 1 for a positive lane with 3 lanes.
                    if (lane > 0)
                    {
                        lane = UnityEngine.Random.Range(0, Mathf.CeilToInt(targetWaypoint.lanes / 2) + 1);
                    }
                    else if (lane < 0)
                    {
                        lane = UnityEngine.Random.Range(-Mathf.CeilToInt(targetWaypoint.lanes / 2), 0);
                    }
                    else
                    {
                        lane = UnityEngine.Random.Range(-Mathf.CeilToInt(targetWaypoint.lanes / 2), Mathf.CeilToInt(targetWaypoint.lanes / 2) + 1);
                    }
                }
                // Odd-count offsets are whole multiples of laneDistance: with 3 lanes and
                // laneDistance 2, lane -1 gives -2 and lane 0 gives 0.
                lanePosition = (Mathf.Sign(lane) * targetWaypoint.laneDistance * (Mathf.Abs((float)lane)));
            }
        }

        // The lane direction runs toward the next waypoint; the fallback points one unit along +Z
        // so the cross product never uses a zero vector.
        Vector3 waypointDirection = targetWaypoint.position + Vector3.forward; //Prevents a "cross vector == 0" warning
        if (targetWaypoint.next != -1)
        {
            waypointDirection = PathFinder.path[targetWaypoint.next].position;
        }

        target = targetWaypoint.position + (GetRightVector(targetWaypoint.position, waypointDirection) * lanePosition);

        // During a lane change the same offset is also applied at the previous waypoint, so
        // lastTarget and target span the new lane segment that LaneChangeHandler interpolates
        // along.
        if (changingLane)
        {
            Vector3 lastWaypointDirection = lastWaypoint.position + Vector3.forward; //Prevents a "cross vector == 0" warning
            if (lastWaypoint.next != -1)
            {
                lastWaypointDirection = PathFinder.path[lastWaypoint.next].position;
            }
            lastTarget = lastWaypoint.position + (GetRightVector(lastWaypoint.position, lastWaypointDirection) * lanePosition);
            totalDistance = Vector3.Distance(target, lastTarget);
        }
        nextCalculated = false;
    }

    /// <summary>
    /// Returns the horizontal right-hand vector of the direction v1→v2: for a direction of +Z,
    /// Cross(+Z, up) is -X, and negating it gives +X.
    /// </summary>
    Vector3 GetRightVector(Vector3 v1, Vector3 v2)
    {
        return -Vector3.Cross((v2 - v1).normalized, Vector3.up);
    }

    public Transform PlayerTransform;

    /// <summary>
    /// Steers only by rotating the rigidbody toward the corrected target, or toward tempTarget
    /// during a lane change, then feeds a forward move to ThirdPersonCharacter. Position follows
    /// from facing, so steering is rotation only.
    /// </summary>
    void MoveChar()
    {
        correctedTarget = target - PathFinder.Gameoffset;
        correctedLastTarget = lastTarget - PathFinder.Gameoffset;
        CheckDistance();
        Vector3 moveVector;
        moveVector = transform.rotation * Vector3.forward;
        if(!blockActions && !stopChar)
        {
            // At a red-light waypoint, turning is skipped while the squared distance is between
            // 100 and 144, that is 10 to 12 units from the target.
            if (!targetWaypoint.redLight || !((distance > 100 && distance < 144)))
            {
                if (!changingLane)
                {
                    if (correctedTarget != transform.position)
                    {
                        // After the first frame charSpeed is 0.5, 1 or 0, so the clamp yields 1
                        // and the turn rate is 2 × deltaTime per frame.
                        m_Rigidbody.MoveRotation(Quaternion.Slerp(m_Rigidbody.rotation, Quaternion.LookRotation((correctedTarget) - transform.position), Time.deltaTime * (rotationSpeed + Mathf.Clamp(charSpeed, 1f, 3f))));
                    }
                }
                else
                {
                    if (tempTarget != transform.position)
                    {
                        m_Rigidbody.MoveRotation(Quaternion.Slerp(m_Rigidbody.rotation, Quaternion.LookRotation(tempTarget - transform.position), Time.deltaTime * (rotationSpeed + Mathf.Clamp(charSpeed, 1f, 3f))));
                    }
                }
            }
        }
        // Speed is reset every frame to 0.5 walking, 1 when scared, 0 when stopped, overriding the
        // waypoint speed set in Inicializar.
        charSpeed = 0.5f;
        if (Scared) charSpeed = 1;
        if (stopChar) charSpeed = 0;

        m_character.Move(moveVector * charSpeed, false, false, false);
    }

    void CheckDistance()
    {
        // Within 5 units (squared 25) the pedestrian switches to its next target.
        distance = (transform.position - correctedTarget).sqrMagnitude;
        if (distance < 25 && !nextCalculated)
        {
            nextCalculated = true;
            SetTarget();
            nextCalculated = false;
        }
    }

    public void OnDeath()
    {
        NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.CivilianKill);
    }

    /// <summary>
    /// While not changing lane, it tries a lane change at most once per counter cycle: the target
    /// must be over 60 units away and a 50% roll must pass; CheckSides then confirms the side is
    /// clear. While changing, it steers toward a point that slides along the new lane segment and
    /// ends the change once that heading is within 5 degrees of the lane direction.
    /// </summary>
    void LaneChangeHandler()
    {
        if (!changingLane)
        {
            if (changeCounter > 150)
            {
                if (distance > 60 * 60)
                {
                    int willChange = UnityEngine.Random.Range(0, 100);
                    if (willChange < 50)
                    {
                        // An outer lane can only step inward; on even counts it skips the missing
                        // centre lane, e.g. with 2 lanes lane 1 becomes 0, then -1.
                        if (Mathf.Abs(lane) == Mathf.CeilToInt(targetWaypoint.lanes / 2))
                        {
                            newLane = lane + (int)Mathf.Sign(lane) * -1;
                            if (targetWaypoint.lanes % 2 == 0 && newLane == 0)
                            {
                                newLane = newLane + -(int)Mathf.Sign(lane);
                            }
                        }
                        else
                        {
                            int randomChoice = 0;
                            while (randomChoice == 0)
                            {
                                randomChoice = UnityEngine.Random.Range(-1, 2);
                            }
                            newLane = lane + randomChoice;
                        }
                        StartCoroutine(CheckSides());
                    }
                }
                changeCounter = 0f;
            }

        }
        else
        {
            // The point lags about 10 units behind the remaining distance along the segment: with
            // totalDistance 40 and squared distance 900, (30 - 10) / 40 = 0.5 gives its midpoint;
            // Vector3.Lerp clamps the factor to 0–1.
            tempTarget = Vector3.Lerp(correctedTarget, correctedLastTarget, ((Mathf.Sqrt(distance) - 10) / (totalDistance)));
            maneuverAngle = Vector3.Angle(tempTarget - transform.position, correctedTarget - correctedLastTarget);
            if (maneuverAngle < 5)
            {
                changingLane = false;
            }
        }
    }

    /// <summary>
    /// Puts the lane-change sensor 0.7 units ahead and 1.3 units toward the target lane for 0.2 s.
    /// If pathIsFree survives, it commits: changingLane is set before ChangeLane(true) so that call
    /// also computes lastTarget and totalDistance, and clearing sameConfig makes it recompute
    /// lanePosition for newLane.
    /// </summary>
    IEnumerator CheckSides()
    {
        pathIsFree = true;
        laneChangeSensor.transform.localPosition = new Vector3(0f, 0f, 0.7f);
        Vector3 triggerPosition = laneChangeSensor.transform.localPosition;
        // The sign of newLane - lane decides the side. The sensor is placed 1.3 units to that side
        // and 0.7 units forward.
        triggerPosition.x = Mathf.Sign(newLane - lane) * 1.3f;
        laneChangeSensor.transform.localPosition = triggerPosition;
        laneChangeSensor.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        laneChangeSensor.SetActive(false);
        if (pathIsFree)
        {
            changingLane = true;
            sameConfig = false;
            ChangeLane(true);
        }
        yield break;
    }

    /// <summary>
    /// Claims a free, interactable prop and, on a 1-in-3 roll (Range(0,3) returns 0–2), starts its
    /// action. If the roll fails, UsingProp stays assigned without marking the prop, so other props
    /// are ignored until OnTriggerExit releases it. blockActions suppresses steering during the
    /// approach.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(!blockActions && other.CompareTag("InteractableProps"))
        {
            if (UsingProp != null) return;
            UsingProp = other.GetComponent<GTA2Props>();
            if (!UsingProp.Interactable || UsingProp.SomeoneUsing)
            {
                UsingProp = null;
                return;
            }
            if(UnityEngine.Random.Range(0,3) == 1)
            {
                propTransform = UsingProp.transform;
                LastProp = UsingProp;
                switch (UsingProp.MyInteractableType)
                {
                    case GTA2Props.InteractableType.Bench:
                        {
                            Vector3 propPosition = propTransform.position;
                            float distancceTemp = Vector3.Distance(transform.position, propPosition);
                            // The delay assumes an approach speed of 1.7 units per second, e.g.
                            // 3.4 units gives 2 s; the turn toward the prop takes 1/3.4 s, about
                            // 0.29 s.
                            float waitTime = distancceTemp / 1.7f;
                            StartCoroutine(InitializeSittingAction(new WaitForSeconds(waitTime)));
                            smoothRotation.RotateTowards(propPosition, 1f / 3.4f);
                            blockActions = true;
                        }
                        break;
                    case GTA2Props.InteractableType.Journal:
                        // Saves a point 5 units ahead so the pedestrian can turn back toward its
                        // route after the action, through InstantiateMail or EndAction.
                        tempTarget = (transform.position + transform.forward * 5f);
                        {
                            Vector3 propPosition = propTransform.position + propTransform.up;
                            float distancceTemp = Vector3.Distance(transform.position, propPosition);
                            float waitTime = distancceTemp / 1.7f;
                            StartCoroutine(InitializeJournalAction(new WaitForSeconds(waitTime)));
                            smoothRotation.RotateTowards(propPosition, 1f / 3.4f);
                            blockActions = true;
                        }
                        break;
                    case GTA2Props.InteractableType.Trash:
                        tempTarget = (transform.position + transform.forward * 5f);
                        {
                            Vector3 propPosition = propTransform.position + propTransform.forward * 0.5f;
                            float distancceTemp = Vector3.Distance(transform.position, propPosition);
                            float waitTime = distancceTemp / 1.7f;
                            StartCoroutine(InitializeTrashAction(new WaitForSeconds(waitTime)));
                            smoothRotation.RotateTowards(propPosition, 1f / 3.4f);
                            blockActions = true;
                        }
                        break;
                    case GTA2Props.InteractableType.Tree:
                        {
                            Vector3 propPosition = propTransform.position;
                            float distancceTemp = Vector3.Distance(transform.position, propPosition);
                            float waitTime = distancceTemp / 1.7f;
                            StartCoroutine(InitializeTreeAction(new WaitForSeconds(waitTime)));
                            smoothRotation.RotateTowards(propPosition, 1f / 3.4f);
                            blockActions = true;
                        }
                        break;
                }
                // Marks the prop as used so other pedestrians skip it until EndAction or
                // OnTriggerExit clears the flag.
                UsingProp.SomeoneUsing = true;
            }
        }
    }

    /// <summary>
    /// Steps to 0.5 units in front of the bin, faces it, plays the drop animation, and ends the
    /// action after 2.4 s.
    /// </summary>
    IEnumerator InitializeTrashAction(WaitForSeconds wait)
    {
        yield return wait;
        Vector3 propPosition = propTransform.position;
        Vector3 propForward = propTransform.forward;
        smoothTranslation.MoveTo(propPosition + propForward * 0.5f, 0.5f);
        smoothRotation.RotateTowards(Quaternion.LookRotation(-propForward), 0.5f);
        actionsController.StartAction(AnimationActionsController.Actions.DropTrash, false);
        stopChar = true;
        blockActions = false;
        StartCoroutine(RequestEndAction(new WaitForSeconds(2.4f)));

    }

    /// <summary>
    /// Steps to 1.1 units along the mailbox's up axis and faces it; the action ends through
    /// InstantiateMail, passed to StartAction as a callback, and no timed RequestEndAction is
    /// started.
    /// </summary>
    IEnumerator InitializeJournalAction(WaitForSeconds wait)
    {
        yield return wait;
        Vector3 propPosition = propTransform.position;
        Vector3 propUp = propTransform.up;
        smoothTranslation.MoveTo(propPosition + propUp * 1.1f, 0.5f);
        smoothRotation.RotateTowards(Quaternion.LookRotation(-propUp), 0.5f);
        actionsController.StartAction(AnimationActionsController.Actions.MessWithMail, 0.75f, InstantiateMail , true);
        stopChar = true;
        blockActions = false;
    }

    /// <summary>
    /// Attaches a postcard to the right hand with a zeroed local transform, turns toward the saved
    /// route point over 2 s, removes the card after 6 s, and ends the action right away.
    /// </summary>
    void InstantiateMail()
    {
        postCard = Instantiate(GTA2GameManager.PostCard, rightHand);
        postCard.transform.localPosition = Vector3.zero;
        postCard.transform.localRotation = Quaternion.identity;
        postCard.transform.localScale = Vector3.one;
        smoothRotation.RotateTowards(tempTarget, 2f);
        StartCoroutine(DestroyMail(new WaitForSeconds(6f)));
        EndAction();
    }

    IEnumerator DestroyMail(WaitForSeconds wait)
    {
        yield return wait;
        if(postCard != null) Destroy(postCard);
    }

    /// <summary>
    /// Sits on the ground 0.5 units from the tree on the pedestrian's side, facing away from it,
    /// for 60 s.
    /// </summary>
    IEnumerator InitializeTreeAction(WaitForSeconds wait)
    {
        yield return wait;
        Vector3 propPosition = propTransform.position;
        Vector3 dir = (transform.position - propPosition).normalized;
        smoothTranslation.MoveTo(propPosition + dir * 0.5f, 1f);
        actionsController.StartAction(AnimationActionsController.Actions.SittingOnGround, false);
        smoothRotation.RotateTowards(Quaternion.LookRotation(dir), 1f);
        stopChar = true;
        blockActions = false;
        StartCoroutine(RequestEndAction(new WaitForSeconds(60)));
    }

    /// <summary>
    /// Sits 0.3 units along the bench's right and 0.5 units behind its centre, faces its right
    /// axis, and uses the shorter collider for 60 s.
    /// </summary>
    IEnumerator InitializeSittingAction(WaitForSeconds wait)
    {
        yield return wait;
        Vector3 propRight = propTransform.right;
        smoothTranslation.MoveTo(propTransform.position + propRight*0.3f - propTransform.forward * 0.5f, 0.6f);
        actionsController.StartAction(AnimationActionsController.Actions.Sitting, false);
        capsuleCollider.height = sittingHeight;
        smoothRotation.RotateTowards(Quaternion.LookRotation(propRight), 0.6f);
        stopChar = true;
        blockActions = false;
        StartCoroutine(RequestEndAction(new WaitForSeconds(60)));
    }

    IEnumerator UnblockActions(WaitForSeconds wait)
    {
        yield return wait;
        blockActions = false;
    }

    IEnumerator RequestEndAction(WaitForSeconds wait)
    {
        yield return wait;
        EndAction();
    }
    /// <summary>
    /// Releases the claimed prop and undoes the action for LastProp's type. It then keeps
    /// blockActions set for a cooldown of 6 s, or 12 s after a tree, which also stops steering and
    /// new prop triggers until UnblockActions clears it.
    /// </summary>
    void EndAction()
    {
        // A null LastProp means no action has started on this object, so there is nothing to undo.
        if (LastProp == null) return;
        if (UsingProp != null) { UsingProp.SomeoneUsing = false; UsingProp = null; }
        switch (LastProp.MyInteractableType)
        {
            case GTA2Props.InteractableType.None:
                break;
            case GTA2Props.InteractableType.Bench:
                capsuleCollider.height = standingHeight;
                actionsController.StopAction();
                stopChar = false;
                blockActions = true;
                StartCoroutine(UnblockActions(new WaitForSeconds(6f)));
                break;
            case GTA2Props.InteractableType.Journal:
                stopChar = false;
                blockActions = true;
                StartCoroutine(UnblockActions(new WaitForSeconds(6f)));
                break;
            case GTA2Props.InteractableType.Trash:
                stopChar = false;
                blockActions = true;
                actionsController.StopAction();
                smoothRotation.RotateTowards(tempTarget,0.5f);
                StartCoroutine(UnblockActions(new WaitForSeconds(6f)));
                break;
            case GTA2Props.InteractableType.Tree:
                actionsController.StopAction();
                stopChar = false;
                blockActions = true;
                StartCoroutine(UnblockActions(new WaitForSeconds(12f)));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Releases a prop that was claimed but not acted on; while an action or cooldown has
    /// blockActions set, the claim is kept.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (blockActions || UsingProp == null) return;
        if (other.CompareTag("InteractableProps"))
        {
            UsingProp.SomeoneUsing = false;
            UsingProp = null;
        }
    }

    void CharBehavior()
    {
        if (alive && inicializado)
        {
            MoveChar();
            // Lane changes run only on straight multi-lane waypoints, since bezier targets follow
            // the curve points.
            if (!targetWaypoint.bezier && targetWaypoint.lanes > 1)
            {
                LaneChangeHandler();
            }
        }
    }

    /// <summary>
    /// Returns the pedestrian to the pool: physics is frozen, and GoToPool parks it at y = -500 and
    /// marks it usable for respawning.
    /// </summary>
    public void Desativar()
    {
        alive = false;
        m_Rigidbody.isKinematic = true;
        m_Rigidbody.useGravity = false;
        inicializado = false;
        GoToPool();
    }

    void GoToPool()
    {
        IsUsable = true;
        changingLane = false;
        transform.position = new Vector3(0, -500f, 0);
    }
    float timer = 0;
    const float TimerDelay = 5f;

    /// <summary>
    /// Runs the proximity test only once every 5 seconds; a near pedestrian is listed in
    /// activeCharacters and marked not usable, and a far one the reverse.
    /// </summary>
    void CheckIfIsNearPlayer()
    {
        timer += Time.deltaTime;
        if (timer > TimerDelay)
        {
            if (!IsNear())
            {
                IsUsable = true;
                isNear = false;
            }
            else
            {
                IsUsable = false;
                isNear = true;
            }
            timer = 0f;
        }
    }

    public bool IsNear()
    {
        // Within 100 units of the player character (squared 10000); this uses GTA2GameManager's
        // player, not PlayerTransform.
        if ((GTA2GameManager.instance.PlayerCharacter.transform.position - transform.position).sqrMagnitude < (100 * 100)) return true;
        return false;
        
    }

    void Update()
    {
        // Pedestrians flagged for placing in a car skip walking, but their proximity is still
        // tracked.
        if (!PeopleToPutIncar) CharBehavior();
        CheckIfIsNearPlayer();
    }
}
