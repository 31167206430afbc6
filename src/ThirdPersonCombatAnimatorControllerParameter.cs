/*
 * Animator controller parameters of the third-person combat character, each pinned to a fixed int
 * value.
 */
using System;

 public enum ThirdPersonCombatAnimatorControllerParameter
{
	/// <summary>
	/// Values are fixed rather than sequential, so a cast to int yields these exact numbers,
	/// negatives included.
	/// </summary>
	Forward = 673977882,
	Lateral = -1303210471,
	Turn = -2146256263,
	Jump = 125937960,
	JumpLeg = -1632016922,
	Crouch = -2015693266,
	OnGround = 1602690925,
	InCombat = -1287227878,
	InCover = -185934046,
	CoverEmerge = 375046118,
	CoverSide = -21415237,
	SelectedWeapon = 988155343,
	AimCurve = 2049674502,
	Action = 1080068516,
	ActionCurve = 989869681,
    ActionTimeCurve = -1780251970,
    CarSide = 180532317,
    GetUp = -466064172,
    FallSpeed = 1814364505
}
