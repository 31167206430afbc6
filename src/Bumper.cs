/*
 * Trigger on a child of a moving body that knocks down any KnockableObject it touches while the
 * parent Rigidbody moves faster than 1 unit per second. The knockdown follows the parent's
 * velocity tilted upward. A Player bumper ignores Player-tagged targets. Running someone down near
 * the player while the player is in a vehicle also raises notoriety.
 */
using UnityEngine;

public class Bumper : MonoBehaviour {

    public enum BumperTag { NPC, Player }

    public BumperTag bptag;

    private new Rigidbody rigidbody;
    // Use this for initialization
    private void Awake()
    {
        // The parent must carry the Rigidbody; the trigger itself sits on a child.
        rigidbody = transform.parent.GetComponent<Rigidbody>();
    }

    private void OnTriggerEnter(Collider other)
    {
        KnockableObject temp = other.GetComponent<KnockableObject>();
        if (temp != null)
        {
            if (bptag == BumperTag.Player && temp.Tag == BumperTag.Player)
            {
                return;
            }
            // A squared speed above 1 is the same as a speed above 1.
            if (rigidbody.velocity.sqrMagnitude > 1)
            {


                //Anti hit & run notoriety bonus for killing pedestrians in the hood while on a car

                if (GTA2GameManager.instance.PlayerInsideVehicle && MathfUtils.ChebyshevDistance(ThirdPersonPlayerController.PlayerTransform.position, other.transform.position) < 10)
                {
                    NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.RunOver);
                }


                // Rotating by -15 degrees about the bumper's right axis lifts the velocity 15
                // degrees upward, and its length is kept as the push strength.
                temp.Knockdown(Quaternion.AngleAxis(-15, transform.right) * rigidbody.velocity);
            }
        }
    }
}
