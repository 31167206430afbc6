/*
 * Knocks a character down when a collider tagged "Vehicle" enters its trigger. Damage is scaled by
 * the vehicle's squared speed, a run-over animation plays, and the body is pushed up and forward.
 * A timed coroutine then lowers it, plays a get-up action and restores AI behaviour. IsKnocked
 * blocks repeat hits until that sequence ends or the HealthHandler renews. Police and pedestrians
 * differ in the animation controller they use and the AI states they enter.
 */
using UnityEngine;
using System.Collections;

public class NewKnockDown : MonoBehaviour {
    /// <summary>
    /// Supplies the speed limits, damage curve and per-unit damage read in OnTriggerEnter.
    /// </summary>
    public KnockableObject.KnockdownDamageConfigs damageConfigs;
    private PedestrianActionsController pedestrianAction;
    private AIStateMachine aiState;
    private HealthHandler health;
    private SmoothTranslation smoothTr;
    private AnimationActionsController animationAction;
    private Vector3 savedPos;
    private bool IsKnocked;
    /// <summary>
    /// Cached yields, reused by every run of GetUpCoroutine so no new wait objects are made per
    /// knockdown.
    /// </summary>
    readonly WaitForSeconds wait05 = new WaitForSeconds(0.5f);
    readonly WaitForSeconds wait3 = new WaitForSeconds(3f);
    void Awake() {
        health = GetComponentInChildren<HealthHandler>();
        pedestrianAction = GetComponent<PedestrianActionsController>();
        animationAction = GetComponent<AnimationActionsController>();
        aiState = GetComponent<AIStateMachine>();
        smoothTr = GetComponent<SmoothTranslation>();
        // Renewal clears IsKnocked, which matters when the character died: GetUp then starts no
        // coroutine, so nothing else resets the flag.
        health.OnRenew += OnRenewKnock;
    }
    void OnRenewKnock() {
        IsKnocked = false;
    }
    private void OnTriggerEnter(Collider collision) {
        if (!health.IsAlive || IsKnocked) { return; }
        if (collision.CompareTag("Vehicle")) {
            // The Rigidbody is read from the vehicle's root object, since the trigger collider may
            // sit on a child.
            Vector3 vel = collision.transform.root.GetComponent<Rigidbody>().velocity;
            float sqrSpeed = vel.sqrMagnitude;
            // Squared speeds are compared directly, so minSqrSpeed and maxSqrSpeed must be squared
            // values too.
            if (sqrSpeed > damageConfigs.minSqrSpeed) {
                
                if (sqrSpeed > damageConfigs.maxSqrSpeed) {
                    sqrSpeed = damageConfigs.maxSqrSpeed;
                }
                IsKnocked = true;
                // The curve input runs from just above min/max up to 1. For example, with
                // maxSqrSpeed 400, a vehicle moving at 10 units/s gives 100/400 = 0.25, and the
                // curve value at 0.25 is multiplied by damagePerUnit.
                DamageSource ds = new DamageSource { type = DamageType.Normal, power = damageConfigs.damageCurve.Evaluate(sqrSpeed / damageConfigs.maxSqrSpeed) * damageConfigs.damagePerUnit };
                health.TakeDamage(ds);
                // Police in AI state 1 use the AnimationActionsController. All other knocked
                // characters use the pedestrian action controller.
                if (health.IsPolice && aiState.currentState == 1) {
                    animationAction.StartAction(AnimationActionsController.Actions.RunOverFront, false);
                } else {
                    pedestrianAction.StartAction(PedestrianActionsController.PedestrianActions.RunOverFront, 0);
                }
                // savedPos keeps the ground height so that GetUpCoroutine can bring the body back
                // down to it.
                savedPos = transform.position;
                smoothTr.MoveTo(savedPos + (transform.up / 1.5f + transform.forward * 2), 0.15f);
                // Runs after TakeDamage, so IsAlive already reflects this hit.
                GetUp();
            }
        }
    }
    void GetUp() {
        if (health.IsAlive) {
            if (health.IsPolice) { 
                aiState.ChangeState((int)PoliceBehaviourStates.None);
            } else {
                aiState.ChangeState((int)PedestrianAIStates.None);
            }
            StartCoroutine(GetUpCoroutine());
        } else {
            if (health.IsPolice) {
                aiState.ChangeState((int)PoliceBehaviourStates.Dead);
            } else {
                aiState.ChangeState((int)PedestrianAIStates.Dead);
            }
        }
    }
    /// <summary>
    /// Timeline: 0.5 s in the air, then a 0.35 s drop back to savedPos height with x and z kept, 3
    /// s on the ground, the get-up action (passed a random value in 0 to 0.4), and 0.5 s more
    /// before AI control returns.
    /// </summary>
    IEnumerator GetUpCoroutine() {
        yield return wait05;
        smoothTr.MoveTo(new Vector3(transform.position.x, savedPos.y, transform.position.z), 0.35f);
        yield return wait3;
        if (health.IsAlive) {
            pedestrianAction.StartAction(PedestrianActionsController.PedestrianActions.GetUpKnockdown, 0, Random.Range(0, 0.4f));
        }
        yield return wait05;
        if (health.IsAlive) {
            if (health.IsPolice) {
                aiState.ChangeState((int)PoliceBehaviourStates.Angered);
            } else {
                // Pedestrians go back to the state they were in before being set to None.
                aiState.UndoState();
            }
        }
        IsKnocked = false;
    }
}
