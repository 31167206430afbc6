/*
 * Explicitly numbered pedestrian AI states, with None last at four.
 */
using UnityEngine;

public enum PedestrianAIStates
{
    Walking = 0,
    Idle = 1,
    Dead = 2,
    Scared = 3,
    None = 4
}
