/*
 * States of a police car, implicitly numbered from Traffic at zero.
 */
using UnityEngine;

public enum PoliceCarStates
{
	Traffic,
	Aggressive,
	Dead,
	RecentSpawn,
	Parked
}
