/*
 * Turns to face its target on the horizontal plane each frame and spawns a pooled missile one unit
 * in front every fireRate seconds.
 */
using UnityEngine;

public class Turret : MonoBehaviour
{

    public PooledObjectType shot;
    public float fireRate;
    public Transform target;
    private float elapsed;
    GameObject shotgmObject = null;

    // Use this for initialization
    void Start()
    {
    }


    private void OnEnable()
    {
        // Starting at fireRate makes the first missile fire on the first frame that has a target.
        elapsed = fireRate;
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            Vector3 relativePos = target.position - transform.position;
            relativePos.y = 0; //make sure projectile will travel parallel to ground

            elapsed += Time.deltaTime;
            transform.rotation = Quaternion.LookRotation(relativePos);

            if (elapsed >= fireRate)
            {
                shotgmObject = PoolingManager.Instantiate(PooledObjectType.Missile);
                if (shotgmObject != null)
                {
                    shotgmObject.transform.position = transform.position + transform.forward;
                    shotgmObject.transform.rotation = transform.rotation;
                }
                // Reset even when the pool returned nothing, so a failed spawn waits a full
                // interval.
                elapsed = 0f;
            }
        }
    }

}
