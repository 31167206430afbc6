/*
 * Bundles the components an enemy needs. Each RequireComponent attribute makes Unity add that
 * component when this one is added, and keeps it from being removed while this one is present. The
 * class itself does nothing at run time.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(AnimationActionsController))]
[RequireComponent(typeof(AIStateMachine))]
[RequireComponent(typeof(ThirdPersonCharacter))]
[RequireComponent(typeof(HealthHandler))]
[RequireComponent(typeof(AISenses))]
[RequireComponent(typeof(AIPatrol))]
[RequireComponent(typeof(SmoothTranslation))]
[RequireComponent(typeof(SmoothRotation))]
[RequireComponent(typeof(KnockableObject))]
[RequireComponent(typeof(AnimatedKnockableObject))]
[RequireComponent(typeof(CoverSearcher))]
[RequireComponent(typeof(EnemyController))]
[RequireComponent(typeof(AISniper))]
[RequireComponent(typeof(AIStateAssistant))]
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(AudioSource))]
public class EnemyBehaviourPack : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
