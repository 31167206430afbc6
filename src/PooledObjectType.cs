/*
 * Kinds of pooled objects, numbered implicitly from zero in declaration order.
 */
using UnityEngine;

public enum PooledObjectType
{
	Enemy,
	SWAT,
	Cop,
	PoliceCar,
	AssassinationTarget1,
	VehicleHeistTarget1,
	ExplosionFX,
	Explosion,
	Missile,
	PoliceMissile,
	PoliceChopper,
    AirplaneMissile,
    PoliceTank,
    MissionTank,
    MolotovGroundFlame,
	Molotov,
    FireExplosion,
    Grenade,
    /// <summary>
    /// None is eighteen and not last; C4 and the later entries follow from nineteen onward.
    /// </summary>
    None,
    C4,
    Money,
    ShootTrail,
    MovableObjectFire,
    PlayerNoise,
    RingRace
}
