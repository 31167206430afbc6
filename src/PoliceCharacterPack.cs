/*
 * A police version of the pedestrian marker. It requires the same core set of components, with
 * PoliceBehaviour and PoliceSpawnState added and VehicleFindScript not required. It has no
 * behaviour of its own.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(AnimationActionsController))]
[RequireComponent(typeof(AIStateMachine))]
[RequireComponent(typeof(ThirdPersonCharacter))]
[RequireComponent(typeof(HealthHandler))]
[RequireComponent(typeof(SmoothTranslation))]
[RequireComponent(typeof(SmoothRotation))]
[RequireComponent(typeof(KnockableObject))]
[RequireComponent(typeof(AnimatedKnockableObject))]
[RequireComponent(typeof(PedestrianController))]
[RequireComponent(typeof(PoliceBehaviour))]
[RequireComponent(typeof(PoliceSpawnState))]
[RequireComponent(typeof(DeadAIState))]
public class PoliceCharacterPack : MonoBehaviour {
}
