/*
 * Water volume that puts a colliding character into swimming when contact starts and takes it out
 * when contact ends. Setting the static BlockSwim flag to true hides the zone's object, and
 * setting it to false shows it again.
 */
using UnityEngine;

public class PlayerSwimZone : MonoBehaviour
{
    GameObject other;

    private static bool blockSwim = false;
    private static GameObject instanceObject;
    public static bool BlockSwim
    {
        get
        {
            return blockSwim;
        }
        set
        {
            if (value != blockSwim)
            {
                blockSwim = value;
                // Needs Awake to have stored instanceObject first; with several zones, only the
                // last one awakened is toggled.
                instanceObject.SetActive(!blockSwim);
            }
        }
    }


    void Awake()
    {
        instanceObject = gameObject;
       
    }

    void OnCollisionEnter(Collision c)
    {
       
            other = c.gameObject;

            other.GetComponent<ThirdPersonUserControl>().isSwimming = true;
            // Resets the animator's fall speed to 0 before the swim action starts.
            other.GetComponent<ThirdPersonUserControl>().m_Character.m_Animator.SetFloat((int)ThirdPersonCombatAnimatorControllerParameter.FallSpeed, 0f);
            other.GetComponent<AnimationActionsController>().StartAction(AnimationActionsController.Actions.Swim, false);
    }

    void OnCollisionExit(Collision c)
    {
            other = c.gameObject;
            other.GetComponent<ThirdPersonUserControl>().isSwimming = false;
            other.GetComponent<AnimationActionsController>().StopAction();
    }
}
