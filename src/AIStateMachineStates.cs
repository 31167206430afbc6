/// <summary>
/// Explicitly numbered states of an AI state machine, with None last at five.
/// </summary>
public enum AIStateMachineStates
{
    Idle = 0,
    Aggressive = 1,
    Dead = 2,
    Patrolling = 3,
    Sniping = 4,
    None = 5
}
