/*
 * Carries one hit's damage data to IDamageable.TakeDamage: kind, power, origin transform,
 * collider, radius and hit point.
 */
using System;
using UnityEngine;


[Serializable]
public struct DamageSource
{
    public string label;

    public DamageType type;

    public float power;

    public Transform source;

    public Collider collider;

    public float radius;

    public Vector3 HitPoint;
}
public enum DamageType
{
	Normal,
	Explosion,
	Fire
}
