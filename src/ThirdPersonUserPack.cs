using FiniteStateMachine;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Script for converting a standard ThirdPersonCharacter package
/// into one that uses the UserPackBasedControllers
/// </summary>
/// <remarks>
/// REQUIRES:
///  * Animator
///  * ThirdPersonCharacter
///  * ThirdPersonUserControl
///  * CapsuleCollider
///  * AnimationActionsController
///  * SmoothRotation
///  * SmoothTranslation
///  * HealthHandler
///  * KnockableObject
///  * AnimatedKnockableObject
///  * AIStateMachine
///  * AudioSource
///  * DeadPlayerState
/// </remarks>
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(ThirdPersonUserControl))]
[RequireComponent(typeof(ThirdPersonCharacter))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(AnimationActionsController))]
[RequireComponent(typeof(SmoothRotation))]
[RequireComponent(typeof(SmoothTranslation))]
[RequireComponent(typeof(HealthHandler))]
[RequireComponent(typeof(KnockableObject))]
[RequireComponent(typeof(AnimatedKnockableObject))]
[RequireComponent(typeof(AIStateMachine))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(DeadPlayerState))]
public class ThirdPersonUserPack : MonoBehaviour {
}
