/*
 * Empty marker whose RequireComponent list builds a navmesh police officer. It adds the same set
 * as the pedestrian pack plus police behaviour, a spawn state and a vehicle cop component, and
 * Unity keeps them attached while it is present.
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
[RequireComponent(typeof(NavmeshPedestrianController))]
[RequireComponent(typeof(PoliceBehaviour))]
[RequireComponent(typeof(PoliceSpawnState))]
[RequireComponent(typeof(DeadAIState))]
[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(VehicleCop))]
public class NavmeshPoliceBehaviourPack : MonoBehaviour
{
}
