/*
 * Explicitly numbered police behaviour states; VehicleCop comes after None, at five.
 */
using UnityEngine;

public enum PoliceBehaviourStates
{
    Walking = 0,
    Angered = 1,
    Dead = 2,
    RecentSpawn = 3,
    None = 4,
    VehicleCop = 5
}
