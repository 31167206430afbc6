/*
 * Identifies each weapon, from pistol to baseball bat, by a lowercase name.
 */
using UnityEngine;

public enum GunBundleRef
{
    gunpistol,
    gunshotgun,
    gunsniper,
    gunsmg,
    gunc4,
    gunrifle,
    gunrpg,
    gungl,
    gungrenade,
    gunmolotov,
    gunflamethrower,
    gunminigun,
    baseballbat
}
