/*
 * Drives a cover-using shooter enemy through a state machine that Update runs each frame.
 * GeneralMovement picks a heading about once a second through DirectionUpdate, which may switch to
 * GoingToCover toward a spot on designatedCover. Stepping into cover, out of it and out to shoot
 * is handed to SmoothTranslation.MoveTo, whose callbacks raise the enteredCover or leftCover flags
 * that the waiting states poll. CorrectDirection bends every chosen heading around level geometry
 * with raycasts, and ShotUpdate fires hitscan rays at the player on a jittered timer.
 * HealthHandler's damage event sets tookDamage, and AnimationActionsController's pause event
 * freezes the whole loop.
 */
using UnityEngine;

[RequireComponent(typeof(ThirdPersonCharacter))]
public class EnemyController : MonoBehaviour
{
    public DamageSource damage;
    private ThirdPersonCharacter thirdPersonChar;
    private SmoothTranslation smoothTranslate;
    private Transform transform;
    private CoverPosition coverUsed;

    public CoverSurface designatedCover;
    public bool stationary = false;

    private IDamageable damageable;

    /// <summary>
    /// Reads the cover spot chosen by DirectionUpdate; a negative coverIndex yields a freshly
    /// constructed CoverPosition instead of indexing the array. Each read indexes designatedCover
    /// again, so designatedCover has to be set while any cover state runs.
    /// </summary>
    private CoverPosition coverPosition
    {
        get
        {
            if (coverIndex >= 0)
                return this.designatedCover.positions[coverIndex];
            return new CoverPosition();
        }
    }

    public States state = States.GeneralMovement;
    public bool seeksPlayer = false;

    /// <summary>
    /// Base periods in seconds; each timer uses a randomized copy (the shifted fields) so enemies
    /// do not act in lockstep: 1 gives 0.9–1.1 s between heading picks, 0.2 gives 0.18–0.22 s
    /// between cover re-steers, 10 gives 7–13 s per cover or shooting window, 2.5 gives 1.75–3.25 s
    /// between shots. coveredShotInterval is also reused below as a 10-unit distance and as a blend
    /// rate.
    /// </summary>
    private const float directionUpdInterval = 1f;
    private const float coverUpdInterval = 0.2f;
    private const float coveredShotInterval = 10f;
    private const float shotInterval = 2.5f;
    public float coverUpdateInterval = 3f;
    [HideInInspector]
    private float shiftedDirUpdInterval;
    private float shiftedCoverUpdInterval;
    private float shiftedCoveredShotInterval;
    private float shiftedShotInterval;

    private float coveredShotElapsed;
    private float shotElapsed;

    private Vector3 moveDir;
    private Vector3 desiredDir;
    private float directionUpdElapsed;
    private float coverUpdElapsed;

    private int coverIndex;
    /// <summary>
    /// Player distance under which cover is abandoned or refused, and the targetDistance a cover
    /// spot must exceed to be picked.
    /// </summary>
    private const float leaveCoverDistance = 7f;
    /// <summary>
    /// Raised by OnDamageTaken and cleared when stepping out to shoot, so only hits taken during a
    /// shooting window end it.
    /// </summary>
    private bool tookDamage;
    /// <summary>
    /// enteredCover and leftCover are completion flags set by the MoveTo callbacks; each is cleared
    /// just before the MoveTo that will set it.
    /// </summary>
    private bool enteredCover;
    private bool leftCover;
    private bool paused;

    private void Start()
    {
        thirdPersonChar = GetComponent<ThirdPersonCharacter>();
        transform = GetComponent<Transform>();
        smoothTranslate = GetComponent<SmoothTranslation>();
    }

    /// <summary>
    /// OnEnable runs before Start on the first activation, so it must not use the cached component
    /// fields and looks components up directly; OnDisable removes the same pause handler.
    /// </summary>
    private void OnEnable()
    {
        paused = false;
        GetComponent<Animator>().SetInteger("State", 2);
        GetComponent<AnimationActionsController>().OnPause += OnPause;
        NewEnable();
    }

    private void OnDisable()
    {
        GetComponent<AnimationActionsController>().OnPause -= OnPause;
        NewDisable();
    }

    private void Update()
    {
        if (paused)
            return;

        NewUpdate();
    }

    /// <summary>
    /// Resets every timer, re-rolls the jittered intervals and restarts in GeneralMovement, so a
    /// re-enabled enemy does not resume a half-finished cover move. NewDisable removes the damage
    /// handler added here, keeping one subscription per enable.
    /// </summary>
    private void NewEnable()
    {
        directionUpdElapsed = 0f;
        coverUpdElapsed = 0f;
        coveredShotElapsed = 0f;
        shotElapsed = 0f;

        shiftedDirUpdInterval = UnityEngine.Random.Range(directionUpdInterval * 0.9f, directionUpdInterval * 1.1f);
        shiftedCoverUpdInterval = UnityEngine.Random.Range(coverUpdInterval * 0.9f, coverUpdInterval * 1.1f);
        shiftedCoveredShotInterval = UnityEngine.Random.Range(coveredShotInterval * 0.7f, coveredShotInterval * 1.3f);
        shiftedShotInterval = UnityEngine.Random.Range(shotInterval * 0.7f, shotInterval * 1.3f);

        moveDir = Vector3.zero;
        desiredDir = Vector3.zero;
        state = States.GeneralMovement;

        leftCover = false;
        enteredCover = false;
        tookDamage = false;

        HealthHandler hHandler;
        hHandler = GetComponent<HealthHandler>();
        hHandler.OnDamageTaken += OnDamageTaken;
    }

    private void NewDisable()
    {
        // designatedCover and seeksPlayer are cleared on disable, so whoever re-enables the enemy
        // must assign them again or it will neither use cover nor chase.
        designatedCover = null;
        seeksPlayer = false;

        HealthHandler hHandler;
        hHandler = GetComponent<HealthHandler>();
        hHandler.OnDamageTaken -= OnDamageTaken;
    }

    private void NewUpdate()
    {
        // playerDir is divided by the distance so every state can use it as a unit facing
        // direction while playerDist keeps the length.
        Vector3 playerPos = ThirdPersonPlayerController.PlayerTransform.position;
        Vector3 playerDir = playerPos - transform.position;
        float playerDist = playerDir.magnitude;
        playerDir /= playerDist;

        //rules
        switch (state)
        {
            case States.GeneralMovement:
                Debug.DrawLine(transform.position, playerPos, Color.red, 0.1f);

                directionUpdElapsed += Time.deltaTime;
                if (directionUpdElapsed >= shiftedDirUpdInterval)
                {
                    directionUpdElapsed = 0f;
                    shiftedDirUpdInterval = UnityEngine.Random.Range(directionUpdInterval * 0.9f, directionUpdInterval * 1.1f);

                    // DirectionUpdate may also set state to GoingToCover; the switch acts on it
                    // from the next frame.
                    desiredDir = DirectionUpdate(playerPos, playerDir, playerDist);
                }

                ShotUpdate(Time.deltaTime);

                // Blends the heading toward desiredDir at a rate of 10 per second: at 60 fps t is
                // about 0.17 per frame, and Lerp clamps t to 1 when a frame takes 0.1 s or longer,
                // snapping straight to the target.
                moveDir = Vector3.Lerp(moveDir, desiredDir, coveredShotInterval * Time.deltaTime);
                thirdPersonChar.Move(moveDir, playerDir, false, false, true);
                break;

            case States.GoingToCover:
                Debug.DrawLine(transform.position, playerPos, Color.blue, 0.1f);

                // Abandons the approach if the chosen spot no longer sees the player or the player
                // came within 7 units.
                if ((!coverPosition.isTargetVisible) || (playerDist < leaveCoverDistance))
                {
                    state = States.GeneralMovement;
                }
                else
                {
                    coverUpdElapsed += Time.deltaTime;
                    if (coverUpdElapsed >= shiftedCoverUpdInterval)
                    {
                        coverUpdElapsed = 0f;
                        shiftedCoverUpdInterval = UnityEngine.Random.Range(coverUpdInterval * 0.9f, coverUpdInterval * 1.1f);

                        // The approach point sits one lateral step aside and one step behind the
                        // spot (position + lateral - forward); the enemy also steps out to this
                        // point to shoot.
                        Vector3 coveredPos = coverPosition.position + (coverPosition.lateral - coverPosition.forward);
                        Vector3 targetDir = coveredPos - transform.position;
                        float targetDist = targetDir.magnitude;

                        // Within 1 unit of the approach point the walk ends: headings and
                        // blend-tree floats are zeroed, the cover animation starts with the spot's
                        // side, and MoveTo slides the body onto the spot at the enemy's own height
                        // while it turns to the spot's forward. OnEnteredCover is the callback
                        // that lets EnteringCover finish.
                        if (targetDist < 1f)
                        {
                            state = States.EnteringCover;

                            enteredCover = false;
                            desiredDir = Vector3.zero;
                            moveDir = Vector3.zero;

                            thirdPersonChar.m_Animator.SetFloat("Forward", 0f);
                            thirdPersonChar.m_Animator.SetFloat("Turn", 0f);
                            thirdPersonChar.m_Animator.SetFloat("Lean", 0f);

                            thirdPersonChar.m_Animator.SetFloat("CoverSide", coverPosition.side);
                            thirdPersonChar.m_Animator.SetBool("CoverEnter", true);

                            coveredPos = coverPosition.position;
                            coveredPos.y = transform.position.y;
                            smoothTranslate.MoveTo(coveredPos, 0.5f, OnEnteredCover);
                            transform.rotation = Quaternion.LookRotation(coverPosition.forward);
                        }
                        else
                        {
                            targetDir /= targetDist;

                            // Re-steered every 0.18–0.22 s; brake 2 and stop 1 slow the walk
                            // inside 2 units of the approach point.
                            desiredDir = CorrectDirection(coveredPos, targetDir, targetDist, 2f, 2f, 1f);
                        }
                    }
                }

                ShotUpdate(Time.deltaTime);

                moveDir = Vector3.Lerp(moveDir, desiredDir, coveredShotInterval * Time.deltaTime);
                thirdPersonChar.Move(moveDir, playerDir, false, false, true);
                break;

            case States.EnteringCover:
                Debug.DrawLine(transform.position, playerPos, Color.yellow, 0.1f);

                // Only waits for the MoveTo callback; no Move call is made in this state.
                if (enteredCover)
                    state = States.InCover;

                break;

            case States.InCover:
                Debug.DrawLine(transform.position, playerPos, Color.green, 0.1f);

                // While the spot still sees the player at 7 units or more, the enemy waits one
                // covered interval (7–13 s) and then steps out to the approach point to shoot;
                // otherwise it steps out and goes back to GeneralMovement.
                if (coverPosition.isTargetVisible && (playerDist >= leaveCoverDistance))
                {
                    coveredShotElapsed += Time.deltaTime;
                    if (coveredShotElapsed > shiftedCoveredShotInterval)
                    {
                        coveredShotElapsed = 0f;
                        // shotElapsed restarts so the first shot after stepping out waits a full
                        // shot interval.
                        shotElapsed = 0f;

                        shiftedCoveredShotInterval = UnityEngine.Random.Range(coveredShotInterval * 0.7f, coveredShotInterval * 1.3f);

                        state = States.LeavingToShoot;
                        tookDamage = false;

                        thirdPersonChar.m_Animator.SetBool("CoverEnter", false);
                        Vector3 leavingPos = coverPosition.position + (coverPosition.lateral - coverPosition.forward);
                        leavingPos.y = transform.position.y;
                        leftCover = false;
                        smoothTranslate.MoveTo(leavingPos, 0.5f, OnLeaveCover);
                    }
                }
                else
                {
                    coveredShotElapsed = 0f;

                    state = States.LeavingCover;

                    thirdPersonChar.m_Animator.SetBool("CoverEnter", false);
                    Vector3 leavingPos = coverPosition.position + (coverPosition.lateral - coverPosition.forward);
                    leavingPos.y = transform.position.y;
                    leftCover = false;
                    smoothTranslate.MoveTo(leavingPos, 0.5f, OnLeaveCover);
                }

                break;

            case States.LeavingCover:
                Debug.DrawLine(transform.position, playerPos, Color.cyan, 0.1f);

                // Waits for the OnLeaveCover callback before walking again.
                if (leftCover)
                    state = States.GeneralMovement;

                break;

            case States.LeavingToShoot:
                Debug.DrawLine(transform.position, playerPos, Color.grey, 0.1f);

                if (leftCover)
                {
                    tookDamage = false;
                    state = States.ShootingFromCover;
                }

                // moveDir was zeroed when cover was entered, so this passes no movement, only the
                // player direction.
                thirdPersonChar.Move(moveDir, playerDir, false, false, true);
                break;

            case States.ShootingFromCover:
                Debug.DrawLine(transform.position, playerPos, Color.magenta, 0.1f);

                thirdPersonChar.Move(moveDir, playerDir, false, false, true);

                // Any hit since stepping out, losing sight or the player closing inside 7 units
                // ends the window and drops to GeneralMovement rather than back into cover;
                // otherwise the enemy shoots until another 7–13 s pass.
                if (coverPosition.isTargetVisible && (playerDist >= leaveCoverDistance) && !tookDamage)
                {
                    ShotUpdate(Time.deltaTime);

                    coveredShotElapsed += Time.deltaTime;
                    if (coveredShotElapsed > shiftedCoveredShotInterval)
                    {
                        coveredShotElapsed = 0f;

                        shiftedCoveredShotInterval = UnityEngine.Random.Range(coveredShotInterval * 0.7f, coveredShotInterval * 1.3f);
                        
                        // Re-entry repeats the arrival sequence from GoingToCover, starting from
                        // the approach point.
                        state = States.EnteringCover;

                        enteredCover = false;
                        desiredDir = Vector3.zero;
                        moveDir = Vector3.zero;

                        thirdPersonChar.m_Animator.SetFloat("Forward", 0f);
                        thirdPersonChar.m_Animator.SetFloat("Turn", 0f);
                        thirdPersonChar.m_Animator.SetFloat("Lean", 0f);

                        thirdPersonChar.m_Animator.SetFloat("CoverSide", coverPosition.side);
                        thirdPersonChar.m_Animator.SetBool("CoverEnter", true);

                        Vector3 coveredPos = coverPosition.position;
                        coveredPos.y = transform.position.y;
                        smoothTranslate.MoveTo(coveredPos, 0.5f, OnEnteredCover);
                        transform.rotation = Quaternion.LookRotation(coverPosition.forward);
                    }
                }    
                else
                {
                    state = States.GeneralMovement;
                }

                break;
        }
    }

    /// <summary>
    /// Fires at most one shot per call once the jittered interval has passed; time beyond the
    /// interval is dropped because the timer resets to zero. The ray starts 1 unit above the pivot,
    /// points along pivot-to-player, reaches 50 units on the EnemyShot mask, and damages only the
    /// first collider hit, and only if that collider has a HealthHandler.
    /// </summary>
    private void ShotUpdate(float deltaTime)
    {
        shotElapsed += deltaTime;

        if (shotElapsed >= shiftedShotInterval)
        {
            shotElapsed = 0f;
            shiftedShotInterval = UnityEngine.Random.Range(shotInterval * 0.7f, shotInterval * 1.3f);

            Ray ray;
            ray = new UnityEngine.Ray();
            ray.origin = transform.position + Vector3.up;
            ray.direction = ThirdPersonPlayerController.PlayerTransform.position - transform.position;
            Debug.DrawLine(ray.origin, ray.origin + (ray.direction * 50), Color.black, 2f);
            if (Physics.Raycast(ray, out RaycastHit hitInfo, 50f, (int)LayerMasks.EnemyShot))
            {
                HealthHandler target = hitInfo.collider.GetComponent<HealthHandler>();
                if (target != null)
                {
                    target.TakeDamage(damage);
                }
            }
        }
    }

    /// <summary>
    /// Chooses the heading in priority order. With no usable cover, a seeking enemy at 15 units
    /// walks toward the player, at 10.5 stands still and at 8 backs away; a non-seeking one stands
    /// still beyond 10 and backs away at 10 or less. Cover wins only when the player is over 7
    /// units away, the surface reports available shooting spots and GetCoverPosition finds one;
    /// coverIndex and state are then set as a side effect.
    /// </summary>
    private Vector3 DirectionUpdate(Vector3 playerPos, Vector3 playerDir, float playerDist)
    {
        if ((playerDist > leaveCoverDistance) &&
            (designatedCover != null) && (designatedCover.AvailableShootingSpots > 0) &&
            GetCoverPosition(out int desiredCover))
        {
            coverIndex = desiredCover;
            state = States.GoingToCover;

            Vector3 targetPos = coverPosition.position + (coverPosition.lateral - coverPosition.forward);
            Vector3 targetDir = targetPos - transform.position;
            float targetDist = targetDir.magnitude;
            targetDir /= targetDist;

            return CorrectDirection(targetPos, targetDir, targetDist, 2f, 2f, 1f);
        }
        else if ((playerDist > 11f) && seeksPlayer)
        {
            return CorrectDirection(playerPos, playerDir, playerDist, 2f, 2f, 1f);
        }
        else if (playerDist > coveredShotInterval)
        {
            return Vector3.zero;
        }
        else
        {
            // Flipped to point away from the player; CorrectDirection steers by this direction and
            // playerDist and never reads the position argument.
            playerDir *= -1f;

            return CorrectDirection(playerPos - (2f * playerDir * playerDist), playerDir, playerDist, 2f, 2f, 1f);
        }
    }

    private void OnDamageTaken(DamageSource damage)
    {
        tookDamage = true;
    }

    private void OnEnteredCover()
    {
        enteredCover = true;
    }

    private void OnLeaveCover()
    {
        leftCover = true;
    }

    /// <summary>
    /// Returns the first spot in array order that sees the player more than 7 units away; if none
    /// does, position is -1, which makes coverPosition fall back to a new CoverPosition.
    /// </summary>
    private bool GetCoverPosition(out int position)
    {
        for (int i = 0; i < designatedCover.positions.Length; ++i)
        {
            if (designatedCover.positions[i].isTargetVisible &&
                (designatedCover.positions[i].targetDistance > leaveCoverDistance))
            {
                position = i;
                return true;
            }
        }

        position = -1;
        return false;
    }

    /// <summary>
    /// Returns a steering vector along targetDirection, which callers pass normalized, bent away
    /// from obstacles on the CityNProps layer. The first probe starts 0.1 above the pivot and
    /// reaches min(targetDistance - 0.1, maxCheckDistance), so geometry beyond the target is
    /// ignored.
    /// </summary>
    private Vector3 CorrectDirection(
        Vector3 targetPosition,
        Vector3 targetDirection,
        float targetDistance,
        float maxCheckDistance,
        float brakeDistance = 0f,
        float stopDistance = 0f)
    {
        Ray ray;
        ray = new UnityEngine.Ray();
        ray.origin = transform.position + Vector3.up * 0.1f;
        ray.direction = targetDirection;
        if (Physics.Raycast(ray, out RaycastHit hitInfo,
            Mathf.Min(targetDistance - 0.1f, maxCheckDistance), (int)LayerMasks.CityNProps))
        {
            Vector3 normal = hitInfo.normal;

            float side;
            // The sign of the cross product's y picks the wall tangent that keeps the along-wall
            // part of the old heading: heading (1,0,1)/√2 into a wall with normal (0,0,-1) gives y
            // ≈ +0.71, side -1, and turning the normal by -90° yields (1,0,0).
            if (Vector3.Cross(targetDirection, normal).y > 0f)
                side = -1f;
            else
                side = 1f;

            // Far from the target the new heading lies halfway between tangent and normal, pushing
            // off the wall; since the two are perpendicular their average has length about 0.707,
            // and 1.41 scales it back to about 1. Near the target only the tangent is used.
            if (targetDistance > brakeDistance)
                targetDirection = Vector3.Lerp(Quaternion.AngleAxis(90f * side, Vector3.up) * normal, normal, 0.5f) * 1.41f;
            else
                targetDirection = Quaternion.AngleAxis(90f * side, Vector3.up) * normal;

            ray.direction = targetDirection;
            // A second probe along the bent heading catches corners; on a hit the heading is
            // rebuilt from that surface in the same way.
            if (Physics.Raycast(ray, out hitInfo, maxCheckDistance, (int)LayerMasks.CityNProps))
            {
                normal = hitInfo.normal;

                if (Vector3.Cross(targetDirection, normal).y > 0f)
                    side = -1f;
                else
                    side = 1f;

                if (targetDistance > brakeDistance)
                    targetDirection = Vector3.Lerp(Quaternion.AngleAxis(90f * side, Vector3.up) * normal, normal, 0.5f).normalized;
                else
                    targetDirection = Quaternion.AngleAxis(90f * side, Vector3.up) * normal;
            }
        }

        // Braking: with brake 2 and stop 1, a distance of 1.5 scales the heading to 0.75, and 0.8
        // returns zero.
        if (targetDistance <= brakeDistance)
        {
            if (targetDistance <= stopDistance)
                return Vector3.zero;

            targetDirection *= (targetDistance / brakeDistance);
        }

        return targetDirection;
    }

    /// <summary>
    /// Handler for AnimationActionsController's pause event; true stops Update until false arrives.
    /// </summary>
    public void OnPause(bool stopping)
    {
        paused = stopping;
    }

    public enum States
    {
        GeneralMovement,
        GoingToCover,
        EnteringCover,
        InCover,
        LeavingCover,
        LeavingToShoot,
        ShootingFromCover,
        ReturningToCover,
    }

    /// <summary>
    /// Counts the kill only while a mission is active, that is, while the index is above -1.
    /// </summary>
    public void OnDeath()
    {
        if (MissionsManager.ActiveMissionIndex > -1)
        {
            MissionsManager.OnTargetKilled(this.gameObject);
            MissionsManager.KillCount++;
        }
    }
}
