/*
 * Drives the idle or walking animation of a pooled pedestrian. BeginAnimation chooses an action
 * set. While doUpdate is set, Update either cycles between a base animation and random variants or
 * walks the pedestrian back and forth between targetWalkBegin and targetWalkEnd, pausing at each
 * end. Police pedestrians use PedestrianAnimator while enabled and CombatAnimator after being
 * disabled. RemovedFromPool stops the per-frame driving.
 */
using UnityEngine;

public class PedestrianPoolObject : MonoBehaviour
{
    public enum PedestrianPoolActions
    {
        Idle0, Idle1, Idle2, LookingAroundAlone, TalkAngry, TalkingCellphone, Walking
    }
    public PedestrianActionsController actionController;

    /// <summary>
    /// Seconds since the base animation resumed, compared against animTime.
    /// </summary>
    float time;
    /// <summary>
    /// True while a variant or the starting animation plays; Update then waits for its end instead
    /// of counting time.
    /// </summary>
    bool waitforAnimationToEnd;
    int fadedAnimation;

    /// <summary>
    /// Seconds spent paused at a walk endpoint, compared against waitAfterWalk.
    /// </summary>
    float timeStopWalking = 0;
    float waitAfterWalk = 0;
    bool stopWalking = false;

    /// <summary>
    /// True while heading to targetWalkEnd, false while heading back to targetWalkBegin.
    /// </summary>
    bool walkingTowardsTarget;
    int ctdPerformance = 0;

    public GameObject targetGameoObj;

    Vector2 position2D, target2D;

    public RuntimeAnimatorController PedestrianAnimator;
    public RuntimeAnimatorController CombatAnimator;
    public Animator MyAnim;

    HealthHandler health;

    /// <summary>
    /// Vector3.zero marks that walking has not started yet; the first walking frame fills it in.
    /// </summary>
    Vector3 firstPosition = Vector3.zero;

    public Vector3 targetWalkBegin = Vector3.zero;
    public Vector3 targetWalkEnd = Vector3.zero;
    /// <summary>
    /// Used both as the crossfade length and as the normalized-time margin before a clip's end.
    /// </summary>
    float fadeTime = 0.13f;

    /// <summary>
    /// Entry 0 is the base animation that Update returns to; the later entries are the variants it
    /// picks from.
    /// </summary>
    PedestrianActionsController.PedestrianActions[] actions;
    float animTime;
    public bool doUpdate = false;

    public int i = -1, j = -1;

    public PedestrianPoolActions LastAction;

    /// <summary>
    /// The HealthHandler is looked up on first use by either callback and then cached.
    /// </summary>
    void OnEnable()
    {
        if (health == null)
        {
            health = GetComponentInChildren<HealthHandler>();
        }
        if (health.IsPolice)
        {
            MyAnim.runtimeAnimatorController = PedestrianAnimator;
        }
    }

    void OnDisable()
    {
        if (health == null)
        {
            health = GetComponentInChildren<HealthHandler>();
        }
        if (health.IsPolice)
        {
            MyAnim.runtimeAnimatorController = CombatAnimator;
        }
    }

    /// <summary>
    /// waitforAnimationToEnd starts true, so Update first lets the starting animation finish and
    /// then switches to actions[0].
    /// </summary>
    public void BeginAnimation(PedestrianPoolActions action)
    {
        LastAction = action;
        doUpdate = true;
        time = 0;
        waitforAnimationToEnd = true;
        fadeEnded = false;
        firstPosition = Vector3.zero;
        CalculateNextAnimationStep();

        switch (action)
        {
            case PedestrianPoolActions.Idle0:
                actions = new PedestrianActionsController.PedestrianActions[5];
                actions[0] = PedestrianActionsController.PedestrianActions.Idle;
                actions[1] = PedestrianActionsController.PedestrianActions.HappyIdle;
                actions[2] = PedestrianActionsController.PedestrianActions.LookingAround;
                actions[3] = PedestrianActionsController.PedestrianActions.HotWeather;
                actions[4] = PedestrianActionsController.PedestrianActions.Happy;
                // Random.Range with integer bounds excludes the upper bound, so the starting pick
                // never uses the last entry of actions.
                actionController.StartAction(actions[Random.Range(0, actions.Length-1)], Random.Range(0, 1));
                break;
            case PedestrianPoolActions.Idle1:
                actions = new PedestrianActionsController.PedestrianActions[5];
                actions[0] = PedestrianActionsController.PedestrianActions.Idle;
                actions[1] = PedestrianActionsController.PedestrianActions.LookOverShoulder;
                actions[2] = PedestrianActionsController.PedestrianActions.LookingNails;
                actions[3] = PedestrianActionsController.PedestrianActions.HotWeather;
                actions[4] = PedestrianActionsController.PedestrianActions.Happy;
                actionController.StartAction(actions[Random.Range(0, actions.Length-1)], Random.Range(0, 1));
                break;
            case PedestrianPoolActions.Idle2:
                actions = new PedestrianActionsController.PedestrianActions[8];
                actions[0] = PedestrianActionsController.PedestrianActions.Idle;
                actions[1] = PedestrianActionsController.PedestrianActions.HappyIdle;
                actions[2] = PedestrianActionsController.PedestrianActions.LookingAround;
                actions[3] = PedestrianActionsController.PedestrianActions.LookOverShoulder;
                actions[4] = PedestrianActionsController.PedestrianActions.LookingNails;
                actions[5] = PedestrianActionsController.PedestrianActions.HotWeather;
                actions[6] = PedestrianActionsController.PedestrianActions.PoitingForward;
                actions[7] = PedestrianActionsController.PedestrianActions.Happy;
                actionController.StartAction(actions[Random.Range(0, actions.Length - 1)], Random.Range(0, 1));
                break;
            case PedestrianPoolActions.LookingAroundAlone:
                actions = new PedestrianActionsController.PedestrianActions[2];
                actions[0] = PedestrianActionsController.PedestrianActions.Idle;
                actions[1] = PedestrianActionsController.PedestrianActions.LookingAlone;
                actionController.StartAction(actions[Random.Range(0, actions.Length - 1)], Random.Range(0, 1));
                break;
            // Starts StandingIdle, then cycles between Idle and the two talking variants.
            case PedestrianPoolActions.TalkAngry:
                actionController.StartAction(PedestrianActionsController.PedestrianActions.StandingIdle, Random.Range(0, 1));
                actions = new PedestrianActionsController.PedestrianActions[3];
                actions[0] = PedestrianActionsController.PedestrianActions.Idle;
                actions[1] = PedestrianActionsController.PedestrianActions.TalkingWhat;
                actions[2] = PedestrianActionsController.PedestrianActions.Yelling;
                break;
            // With a single non-walk entry, Update changes nothing, so the cellphone animation
            // keeps playing.
            case PedestrianPoolActions.TalkingCellphone:
                actionController.StartAction(PedestrianActionsController.PedestrianActions.TalkingCellphone, Random.Range(0, 1));
                actions = new PedestrianActionsController.PedestrianActions[1];
                actions[0] = PedestrianActionsController.PedestrianActions.TalkingCellphone;
                break;
            // Update swaps Idle for Walk on its first frame, because firstPosition is still zero.
            case PedestrianPoolActions.Walking:
                actionController.StartAction(PedestrianActionsController.PedestrianActions.Idle, Random.Range(0, 1));
                actions = new PedestrianActionsController.PedestrianActions[1];
                actions[0] = PedestrianActionsController.PedestrianActions.Walk;
                stopWalking = false;
                timeStopWalking = 0;
                firstPosition = Vector3.zero;
                break;
        }
    }

    /// <summary>
    /// Leaves all other state in place; the next BeginAnimation resets it.
    /// </summary>
    public void RemovedFromPool()
    {
        doUpdate = false;
    }

    public void CalculateNextAnimationStep()
    {
        // With integer bounds, the wait until the next variant is 2 to 9 whole seconds.
        animTime = Random.Range(2, 10);
        time = 0;
    }

    void Update ()
    {
        if (doUpdate)
        {
            if (actions.Length > 1)
            {
                if (!waitforAnimationToEnd)
                {
                    time += Time.deltaTime;
                    if (time > animTime)
                    {
                        // Variants come from indexes 1 to Length-1, so the base entry 0 is never
                        // picked; with three entries the result is 1 or 2.
                        fadedAnimation = actions.Length == 2 ? 1 : Random.Range(1, actions.Length);
                        actionController.StartAction(actions[fadedAnimation], 0, fadeTime);
                        waitforAnimationToEnd = true;
                        fadeEnded = false;
                    }
                }
                else
                {
                    // While a crossfade runs, normalizedTime can belong to the outgoing state, so
                    // fadeEnded must latch true first.
                    float percent = actionController.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    fadeEnded = fadeEnded || !actionController.animator.IsInTransition(0);
                    // With fadeTime 0.13, the crossfade back starts once the variant reaches 87%
                    // of its clip, so it overlaps the last 13%.
                    if (fadeEnded && percent >= 1f - fadeTime)
                    {
                        actionController.StartAction(actions[0], 0, fadeTime);
                        waitforAnimationToEnd = false;
                        CalculateNextAnimationStep();
                    }
                }

            }
            else if(actions[0] == PedestrianActionsController.PedestrianActions.Walk)
            {
                if(firstPosition == Vector3.zero)
                {
                    // The facing and the first target are set only once, on the first walking
                    // frame.
                    actionController.StartAction(PedestrianActionsController.PedestrianActions.Walk, 0);
                    firstPosition = transform.position;
                    transform.LookAt(targetWalkEnd);
                    target2D.x = targetWalkEnd.x;
                    target2D.y = targetWalkEnd.z;
                    walkingTowardsTarget = true;
                }
                if (!stopWalking)
                {
                    // Moves forward in local space at 1 unit per second.
                    transform.Translate(Vector3.forward * Time.deltaTime);

                    ctdPerformance++;
                    // position2D is refreshed every tenth frame, so the distance check below can
                    // use a position up to nine frames old.
                    if (ctdPerformance % 10 == 0)
                    {
                        position2D.x = transform.position.x;
                        position2D.y = transform.position.z;
                    }

                    // The check ignores height; for example, offsets of 0.4 and 0.5 give 0.9,
                    // which counts as arrived.
                    if (ManhattanDistance(position2D, target2D) < 1f)
                    {
                        stopWalking = true;
                        // With integer bounds, the pause lasts 2 or 3 seconds.
                        waitAfterWalk = Random.Range(2, 4);
                        int stop = 0;
                        timeStopWalking = 0;
                        actionController.StartAction(
                            stop == 0 ? PedestrianActionsController.PedestrianActions.StandingIdle :
                            stop == 1 ? PedestrianActionsController.PedestrianActions.TalkingWhat :
                            PedestrianActionsController.PedestrianActions.TalkingCellphone, 0);
                        // The target flips to the other endpoint now, but the pedestrian turns
                        // toward it only when the pause ends.
                        if (walkingTowardsTarget)
                        {
                            walkingTowardsTarget = false;
                            target2D.x = targetWalkBegin.x;
                            target2D.y = targetWalkBegin.z;
                        }
                        else
                        {
                            walkingTowardsTarget = true;
                            target2D.x = targetWalkEnd.x;
                            target2D.y = targetWalkEnd.z;
                        }
                    }
                }
                else
                {
                    timeStopWalking += Time.deltaTime;
                    if (timeStopWalking > waitAfterWalk)
                    {
                        actionController.StartAction(PedestrianActionsController.PedestrianActions.Walk, 0, fadeTime);
                        stopWalking = false;
                        timeStopWalking = 0;
                        // walkingTowardsTarget was already flipped on arrival, so false here means
                        // the next leg returns to targetWalkBegin.
                        if (!walkingTowardsTarget)
                        {
                            transform.LookAt(targetWalkBegin);
                        }
                        else
                        {
                            transform.LookAt(targetWalkEnd);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sum of the absolute axis differences; for example, (0,0) and (3,-4) give 7.
    /// </summary>
    public float ManhattanDistance(Vector2 a, Vector2 b)
    {
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y);
    }

    /// <summary>
    /// Set once the animator is no longer transitioning; it stays true until the next switch clears
    /// it.
    /// </summary>
    bool fadeEnded;
}
