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

    /// <summary>
    /// Indexes refer to the states array set up on the state machine.
    /// </summary>
    public void GoToAttackState()
    {
		if (VantagePointAssigned)
		{
			stateController.ChangeState(4);
		}
		else
		{
			stateController.ChangeState(1);
		}
    }
}
