/*
 * Picks the police AI starting state each time the object is enabled, based on the current
 * notoriety level.
 */
using UnityEngine;

public class PoliceSpawnState : MonoBehaviour {
    AIStateMachine aiStates;
    public int aggressiveState = 1;
    public int passiveState;
    private Rigidbody rigidbody;
    void Awake() {
        rigidbody = GetComponent<Rigidbody>();
        aiStates = GetComponent<AIStateMachine>();
    }
    /// <summary>
    /// Drag is reset on every enable, and any notoriety level above zero selects aggressiveState.
    /// </summary>
    private void OnEnable() {
        rigidbody.drag = 0.1f;
        if (NotorietyManager.GetNotorietyLevel() > 0) {
            aiStates.ChangeState(aggressiveState);
        } else {
            aiStates.ChangeState(passiveState);
        }
    }
}
