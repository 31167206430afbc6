/*
 * A marker component: when it is attached, its RequireComponent attributes make Unity add the
 * whole set of pedestrian components, covering animation, physics, AI states, health, knockdown,
 * smooth movement and vehicle finding. Its Start and Update do nothing.
 */
using UnityEngine;

/// <summary>
/// Unity adds each listed component that the GameObject lacks when this one is added in the editor.
/// </summary>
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
[RequireComponent(typeof(DeadAIState))]
[RequireComponent(typeof(VehicleFindScript))]
public class PedestrianPack : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
