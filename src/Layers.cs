/*
 * Unity layer indices by name; explicit values skip unused slots, so Water is 4, Terrain 8 and
 * TempLayer 23.
 */
using UnityEngine;

public enum Layers
{
	Default,
	TransparentFX,
	Ignore_Raycast,
	Water=4,
	UI,
	Terrain=8,
	Vehicles,
	Characters,
	Player,
	Covers,
	PhysicsObjects,
	Enemies,
	Aircraft,
	Props,
	Bullets,
	HUDObjective,
	TempLayer=23,
    CoversOnly,
    BulletsOnly,
    CityOnly,
    PlayerOnly,
    LockonReticle,
    FirstPersonWeapons,
    VehiclesOnly,
    Everyplay_UI
}
