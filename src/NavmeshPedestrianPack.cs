/*
 * Empty marker whose RequireComponent list makes Unity add everything a navmesh pedestrian needs,
 * including health, knockdown, a dead state and audio, and keeps those components from being
 * removed while it is attached.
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
[RequireComponent(typeof(DeadAIState))]
[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
[RequireComponent(typeof(AudioSource))]
public class NavmeshPedestrianPack : MonoBehaviour
{

}
