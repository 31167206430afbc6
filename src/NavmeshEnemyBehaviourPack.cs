/*
 * Holds no logic of its own. Adding it to an object in the editor makes Unity add every listed
 * component, assembling a cover-using enemy with navmesh movement, senses, patrol, sniping,
 * knockdown and health in one step. Unity also blocks removing those components while this one is
 * present. Its Start and Update are empty.
 */
using UnityEngine;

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
[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
public class NavmeshEnemyBehaviourPack : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
