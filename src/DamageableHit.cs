/*
 * Pairs a damageable object with the collider that was hit; transform reads through to the
 * collider, so the collider must be set.
 */
using UnityEngine;

public struct DamageableHit
{
    public IDamageable damageable;
    public Collider collider;

    public Transform transform
    {
        get { return collider.transform; }
    }
}
