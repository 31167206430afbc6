/*
 * Categories of vehicle body parts, from ParachoqueF and Hood to the doors.
 */
using UnityEngine;

public enum PartCategory
{
	ParachoqueF,
	ParachoqueR,
	Hood,
	LeftDoor,
	RightDoor,
	BagDoor,
    LeftDoorBack,
    RightDoorBack
}
