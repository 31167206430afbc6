/*
 * Reacts to collisions. It spawns a pooled explosion when the impact is hard enough, and it knocks
 * a kinematic rigidbody in the hit object's hierarchy into free physics.
 */
using UnityEngine;


public class Carnade : MonoBehaviour {

    /// <summary>
    /// Squared threshold for relative speed 60, compared with sqrMagnitude so no square root is
    /// needed.
    /// </summary>
    private const float sqrForce = 60 * 60;

    private Vector3 relForce;

    public PooledObjectType explosion = PooledObjectType.Explosion;

    public void OnCollisionEnter(Collision c) {

        var force = c.relativeVelocity;

        if (force.sqrMagnitude > sqrForce) {

            var obj = PoolingManager.Instantiate(explosion);
            if (obj != null) {
                obj.transform.position = transform.position;
            }

        }

        var rb = c.transform.root.GetComponentInChildren<Rigidbody>();

        // Only kinematic bodies are converted; a body that is already dynamic is left alone.
        if (rb != null && rb.isKinematic) {
            rb.isKinematic = false;
            rb.constraints = RigidbodyConstraints.None;
            rb.AddForce(-force / 10, ForceMode.VelocityChange);
            rb.AddTorque(-force, ForceMode.VelocityChange);
            GetComponent<Rigidbody>().AddForce(-force, ForceMode.VelocityChange);
        }
    }

}
