/*
 * Picks the attack state for the sibling AIStateMachine: Sniping when VantagePointAssigned is set,
 * otherwise Aggressive.
 */
using UnityEngine;

[RequireComponent(typeof(AIStateMachine))]
public class AIStateAssistant : MonoBehaviour
{
    public bool VantagePointAssigned;
    private AIStateMachine stateController;

    private void Awake()
    {
        stateController = GetComponent<AIStateMachine>();
    }

    public void GoToAttackState()
    {
		if (VantagePointAssigned)
		{
			stateController.ChangeState((int)AIStateMachineStates.Sniping);
		}
		else
		{
			stateController.ChangeState((int)AIStateMachineStates.Aggressive);
		}
    }
}
