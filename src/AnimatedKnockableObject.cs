/*
 * Handles the animation side of a character being knocked over. StartKnock forces the RunOverFront
 * action and marks the Animator as off the ground. It also hands the body to physics by disabling
 * ThirdPersonCharacter with drag 2, and clears the Action parameter half a second later.
 * RestoreMovement undoes this and triggers GetUp only while HealthHandler reports the character
 * alive.
 */
using UnityEngine;
using System.Collections;

public class AnimatedKnockableObject : MonoBehaviour {

    Animator animator;
    public AnimationActionsController.Actions action = AnimationActionsController.Actions.RunOverFront;
    ThirdPersonCharacter tpchar;
    Rigidbody rigidbody;
    HealthHandler health;

    void Awake()
    {
        animator = GetComponent<Animator>();
        tpchar = GetComponent<ThirdPersonCharacter>();
        rigidbody = GetComponent<Rigidbody>();
        health = GetComponent<HealthHandler>();
    }
	
	// Use this for initialization
	void Start () {
	
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}

    public void StartKnock()
    {
		GetComponent<AnimationActionsController>().ForceAction(AnimationActionsController.Actions.RunOverFront, false);
        animator.SetBool((int)ThirdPersonCombatAnimatorControllerParameter.OnGround, false);
        tpchar.enabled = false;
        GetComponent<Rigidbody>().drag = 2.0f;

        StartCoroutine(ResetAction());
    }

    public void RestoreMovement()
    {
        if (health.IsAlive)
        {
            animator.SetTrigger((int)ThirdPersonCombatAnimatorControllerParameter.GetUp);
        }

        tpchar.enabled = true;
        // Drag returns to 0 no matter what it was before StartKnock.
        rigidbody.drag = 0;
    }

    public void SetIsGrounded(bool grounded)
    {
        animator.SetBool((int)ThirdPersonCombatAnimatorControllerParameter.OnGround, grounded);
    }

    IEnumerator ResetAction()
    {
        yield return new WaitForSeconds(0.5f);
        animator.SetInteger((int)ThirdPersonCombatAnimatorControllerParameter.Action, 0);
    }
}
