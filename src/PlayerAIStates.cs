/*
 * Explicitly numbered player control states, from user control through knocked to dead.
 */
using UnityEngine;

public enum PlayerAIStates
{
    UserControlled = 0,
    Menu = 1,
    Knocked = 2,
    Dead = 3
}
