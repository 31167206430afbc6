/*
 * Has no code of its own. Its RequireComponent attributes make Unity add every component an
 * assassination target needs (animation, physics, AI states, health, knockdown, navigation and
 * audio) when it is added to a GameObject.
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
[RequireComponent(typeof(AssassinationTarget))]
[RequireComponent(typeof(DeadAIState))]
[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
[RequireComponent(typeof(AudioSource))]
public class AssassinationTargetPack : MonoBehaviour
{

}
