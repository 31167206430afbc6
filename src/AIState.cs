// The cops' state number that no existing enum names; the others are PoliceBehaviourStates.
public static class AIState
{
	// No code enters this state. The cops' AIStateMachine holds the six PoliceBehaviourStates
	// (0 to 5), so this index is one past them and the check in PoliceBehaviour.NotifyCops never
	// skips a cop.
	public const int PoliceSearch = 6;
}
