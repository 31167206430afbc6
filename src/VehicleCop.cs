/*
 * Drives a police officer in a combat phase. It runs to an assigned slot on a cover surface while
 * shooting at the player, crouches into cover, pops out at intervals to fire, and leaves cover
 * when the slot stops being usable. Update picks the phase from three flags: enterCover, then
 * inCover, then leaveCover. The animator's current state hashes advance the phases, and the flags
 * are cleared again once leaving finishes. A timer sends the cop to the Angered state if it spends
 * more than five seconds outside cover. FirstFrame resets the phase flags on every enable and
 * pause change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VehicleCop : MonoBehaviour {
    public CoverSurface coverSurf;
    /// <summary>
    /// Index into coverSurf.positions. It must be valid for coverPos to work.
    /// </summary>
    public int posIndex;

    private Vector3 moveDir = Vector3.zero;
    private bool initialized;
    private bool inCover;
    private bool enterCover;
    private bool leaveCover;
    private float shotElapsed;
    /// <summary>
    /// True while the cop is raised out of cover and aiming.
    /// </summary>
    private bool emerged;

    /// <summary>
    /// Precomputed animator state and parameter hashes, used in place of string names.
    /// </summary>
    private static int crouchingCoverHash = 1875870926;
    private static int combatGroundedHash = -504459621;
    /// <summary>
    /// Animator layer index. It is faded toward 0 while entering cover and driven by the aim curve
    /// while in cover. UpdateLeaveCover uses the same index written as 1.
    /// </summary>
    private static int upperBodyLayer = 1;
    private const int aimCurveHash = 2049674502;
    private const int forwardHash = 673977882;
    private const int lateralHash = -1303210471;
    private const int coverSideHash = -21415237;
    private const int crouchHash = -2015693266;
    private const int inCoverHash = -185934046;
    private const int emergeHash = 375046118;
    private Animator animator;
    private PoliceBehaviour policeBehaviour;
    private Quaternion coverRotation;
    private int shotCount;
    private bool paused;
    private AIStateMachine aistate;
    /// <summary>
    /// Accumulates while the cop is approaching or entering cover. It is only reset on disable, so
    /// time adds up across pauses.
    /// </summary>
    private float TimerTraped;
    const float maxTimeTraped = 5f;
    private bool IsTraped;

    public CoverPosition coverPos {
        get { return coverSurf.positions[posIndex]; }
    }
    void Awake() {
        animator = GetComponent<Animator>();
        policeBehaviour = GetComponent<PoliceBehaviour>();
        aistate = GetComponent<AIStateMachine>();
        // Registers this cop's state machine in the shared static list once, even if Awake runs on
        // several objects with the same machine.
        if (!PoliceBehaviour.CopStates.Contains(aistate)) {
            PoliceBehaviour.CopStates.Add(aistate);
        }
    }
    void OnEnable() {
        initialized = false;
        paused = false;
        // Initialisation waits one frame; until then, Update does nothing.
        base.StartCoroutine(FirstFrame());
        GetComponent<AnimationActionsController>().OnPause += OnPause;
    }
    void OnDisable() {
        IsTraped = false;
        TimerTraped = 0f;
        GetComponent<AnimationActionsController>().OnPause -= OnPause;
    }
    /// <summary>
    /// Restarts FirstFrame on both pause and resume, so resuming begins again from the approach
    /// phase.
    /// </summary>
    public void OnPause(bool stopping) {
        paused = stopping;
        base.StartCoroutine(FirstFrame());
    }
    IEnumerator FirstFrame() {
        yield return null;
        // One cop in three on average becomes Angered straight away.
        if(Random.Range(0, 3) == 0) {
            aistate.ChangeState((int)PoliceBehaviourStates.Angered);
        }
        initialized = true;
        moveDir = Vector3.zero;
        inCover = false;
        enterCover = false;
        leaveCover = false;
        shotElapsed = 0;
        shotCount = 0;
    }

    // Update is called once per frame
    void Update() {
        if (paused) { return; }
        if (initialized) {
            if (!enterCover) {
                Debug.DrawLine(transform.position, ThirdPersonPlayerController.PlayerTransform.position, Color.green, 1f);
                Vector3 dir = ThirdPersonPlayerController.PlayerTransform.position - transform.position;
                Move(dir);
                UpdateUncoveredShot(dir);
                // Fires only once: after 5 s outside cover the state changes to Angered and
                // IsTraped stops further changes until disable.
                if (!IsTraped) {
                    TimerTraped += Time.deltaTime;
                    if (TimerTraped > maxTimeTraped) {
                        aistate.ChangeState((int)PoliceBehaviourStates.Angered);
                        IsTraped = true;
                    }
                }
            } else if (!inCover) {
                Debug.DrawLine(transform.position, ThirdPersonPlayerController.PlayerTransform.position, Color.Lerp(Color.green, Color.red, 0.33f), 1f);
                UpdateEnterCover();
                if (!IsTraped) {
                    TimerTraped += Time.deltaTime;
                    if (TimerTraped > maxTimeTraped) {
                        aistate.ChangeState((int)PoliceBehaviourStates.Angered);
                        IsTraped = true;
                    }
                }
            } else if (!leaveCover) {
                Debug.DrawLine(transform.position, ThirdPersonPlayerController.PlayerTransform.position, Color.Lerp(Color.green, Color.red, 0.66f), 1f);
                UpdateCover();
                UpdateCoveredShot();
            } else {
                Debug.DrawLine(transform.position, ThirdPersonPlayerController.PlayerTransform.position, Color.Lerp(Color.green, Color.red, 1f), 1f);
                UpdateLeaveCover();
            }
        }
    }

    private void Move(Vector3 playerDir) {
        Vector3 dir = coverPos.referenceTransform.position - transform.position;
        float dist = dir.magnitude;
        // Within 1 unit of the slot the cop stops moving, keeps facing the player, and tries to
        // enter cover if the slot can see the target.
        if (dist < 1f) {
            moveDir = Vector3.zero;
            GetComponent<ThirdPersonCharacter>().Move(moveDir, playerDir.normalized, true, false, true);

            if (coverPos.isTargetVisible) {
                EnterCover();
            }
        } else {
            dir /= dist;
            dir = CorrectDirection(dir);
            // Eases the move direction toward the corrected one. At 60 fps the factor is about
            // 0.17 per frame.
            moveDir = Vector3.Lerp(moveDir, dir, 10f * Time.deltaTime);
            GetComponent<ThirdPersonCharacter>().Move(moveDir, playerDir.normalized, false, false, true);
        }
    }

    private void UpdateUncoveredShot(Vector3 playerDir) {
        shotElapsed += Time.deltaTime;
        // For example, with ShotInterval 2, a shot is attempted every 2 s while the cop
        // approaches.
        if (shotElapsed > policeBehaviour.ShotInterval) {
            shotElapsed = 0;
            Shoot(playerDir);
        }
    }
    private void UpdateEnterCover() {
        // Losing sight of the target sends the cop back to the approach phase on the next frame.
        if (!coverPos.isTargetVisible) {
            enterCover = false;
        }
        // Being in cover is only counted once the animator has actually reached the crouching
        // state.
        if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash == crouchingCoverHash) {
            inCover = true;
            emerged = false;
        }
        animator.SetLayerWeight(upperBodyLayer, Mathf.Lerp(animator.GetLayerWeight(upperBodyLayer), 0, 10f * Time.deltaTime));
    }
    private void UpdateCover() {
        float normBlend = animator.GetFloat(aimCurveHash);
        animator.SetLayerWeight(upperBodyLayer, normBlend);
        // ChebyshevDistance is tested against 0.5, so the cop leaves if it drifts more than 0.5 on
        // any single axis. For example, an offset of (0.3, 0, 0.6) is enough.
        if (!coverPos.isTargetVisible || coverSurf.isMoving || MathfUtils.ChebyshevDistance(transform.position, coverPos.referenceTransform.position) > 0.5f) {
            LeaveCover();
        }
    }
    private void UpdateCoveredShot() {
        if (!emerged) {
            shotElapsed += Time.deltaTime;
            if (shotElapsed > policeBehaviour.ShotInterval) {
                // shotElapsed is not reset on emerging, so it already exceeds ShotInterval / 5.
                // The first shot therefore fires as soon as the aim curve reaches 1.
                if (!emerged) {
                    emerged = true;
                    animator.SetBool(emergeHash, true);
                    shotCount = 0;
                }
            }
        } else {
            float normBlend = animator.GetFloat(aimCurveHash);
            Vector3 dir = ThirdPersonPlayerController.PlayerTransform.position - transform.position;
            Vector3 planarDir = dir;
            planarDir.y = 0f;
            planarDir.Normalize();

            animator.SetLayerWeight(upperBodyLayer, normBlend);
            // Turns from the stored cover facing toward the player on the ground plane, in step
            // with the aim blend.
            transform.rotation = Quaternion.Lerp(coverRotation, Quaternion.LookRotation(planarDir), normBlend);
            if (normBlend >= 1f) {
                shotElapsed += Time.deltaTime;
                if (shotElapsed > policeBehaviour.ShotInterval / 5f) {
                    shotCount++;
                    Shoot();
                    shotElapsed = 0;
                    // After the second shot the cop ducks back. shotElapsed was just reset, so the
                    // next emergence waits a full ShotInterval. With ShotInterval 2, the two shots
                    // are 0.4 s apart at most.
                    if (shotCount > 1) {
                        emerged = false;
                        animator.SetBool(emergeHash, false);
                    }
                }
            }
        }
    }
    private void UpdateLeaveCover() {
        // Once the animator is back in the grounded combat state, all phase flags clear and the
        // cop returns to approaching its slot.
        if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash == combatGroundedHash) {
            inCover = false;
            enterCover = false;
            leaveCover = false;
        }
        animator.SetLayerWeight(1, Mathf.Lerp(animator.GetLayerWeight(1), 1, 10f * Time.deltaTime));
        // Called every frame of this phase.
        aistate.ChangeState((int)PoliceBehaviourStates.Angered);
    }

    private void EnterCover() {
        // Positions are re-evaluated first, so visibility is checked again against their updated
        // state.
        coverSurf.EvaluateMovablePositions();

        if (!coverPos.isTargetVisible) {
            return;
        }

        enterCover = true;
        animator.SetFloat(forwardHash, 0f);
        animator.SetFloat(lateralHash, 0f);
        animator.SetFloat(coverSideHash, coverPos.side);
        animator.SetBool(crouchHash, true);
        animator.SetBool(inCoverHash, true);

        Vector3 coverDir = coverPos.referenceTransform.forward;
        Vector3 newPos = coverPos.referenceTransform.position;
        newPos.y = transform.position.y;
        // Slides to the slot's horizontal position at the cop's own height over 0.5 s. The facing
        // is set at once and stored in coverRotation for emerging.
        GetComponent<SmoothTranslation>().MoveTo(newPos, 0.5f);
        coverRotation = Quaternion.LookRotation(coverDir);
        transform.rotation = coverRotation;
    }
    private void LeaveCover() {
        leaveCover = true;
        animator.SetFloat(forwardHash, 0f);
        animator.SetFloat(lateralHash, 0f);
        animator.SetBool(emergeHash, false);
        animator.SetBool(crouchHash, false);
        animator.SetBool(inCoverHash, false);
    }
    private void Shoot(Vector3 dir) {
        Ray ray = new Ray();
        ray.origin = transform.position + Vector3.up;
        if (inCover) {
            ray.origin += coverPos.referenceTransform.right;
        }
        ray.direction = dir;
        // Half of the shots are dropped before the raycast is made.
        if (Random.Range(0f,1f) > 0.5f) {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 50f, (int)LayerMasks.EnemyShot)) {

            // Only colliders on the Player layer that have a HealthHandler take damage from this
            // version.
            if (hit.collider.gameObject.layer == (int)Layers.Player) {
                HealthHandler health = hit.collider.GetComponent<HealthHandler>();
                if (health != null) {

                    DamageSource dmg = new DamageSource { source = transform, power = policeBehaviour.ShotPower, HitPoint = hit.point };

                    health.TakeDamage(dmg);
                }
            }
        }
    }

    private void Shoot() {
        Ray ray = new Ray();
        ray.origin = transform.position + Vector3.up;
        if (inCover) {
            ray.origin += coverPos.referenceTransform.right;
        }
        // Aims from the ray origin at a point 1 unit above the player's position.
        Vector3 dir = (ThirdPersonPlayerController.PlayerTransform.position + Vector3.up - ray.origin).normalized;
        ray.direction = dir;
        if (Random.Range(0f, 1f) > 0.5f) {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 50f, (int)LayerMasks.EnemyShot)) {

            if (hit.collider.gameObject.layer == (int)Layers.Player) {
                HealthHandler health = hit.collider.GetComponent<HealthHandler>();
                if (health != null) {
                    DamageSource dmg = new DamageSource { source = transform, power = policeBehaviour.ShotPower, HitPoint = hit.point };

                    health.TakeDamage(dmg);
                }
            } else if (GTA2GameManager.instance.PlayerInsideVehicle && hit.collider.transform.root.gameObject == GTA2GameManager.instance.PlayerCar) {
                HealthHandler health = GTA2GameManager.instance.PlayerCar.GetComponentInChildren<HealthHandler>();
                if (health != null) {
                    DamageSource dmg = new DamageSource { source = transform, power = policeBehaviour.ShotPower * 10, HitPoint = hit.point };
                    health.TakeDamage(dmg);
                }
            }
        }
    }

    /// <summary>
    /// Probes 1 unit ahead from half a unit up against layers 8 and 9. On a hit, it turns the wall
    /// normal 90 degrees about the up axis to get a direction along the wall. The side is chosen by
    /// the sign of the cross product's y. If that direction is also blocked within 1 unit, it
    /// returns zero, so the cop stands still.
    /// </summary>
    private Vector3 CorrectDirection(Vector3 dir) {
        Ray ray = new Ray();
        ray.origin = transform.position + Vector3.up * 0.5f;
        ray.direction = dir;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1f, 1 << 8 | 1 << 9)) {
            Vector3 surface = hit.normal;
            float side = Vector3.Cross(surface, dir).y > 0 ? 1 : -1;

            surface = Quaternion.AngleAxis(90f * side, Vector3.up) * surface;

            ray.direction = surface;
            if (Physics.Raycast(ray, out hit, 1f, 1 << 8 | 1 << 9)) {
                return Vector3.zero;
            }
            return surface;
        }
        else {
            return dir;
        }
    }
}
