/*
 * Runs a police tank that acts from the second frame after enabling, while notoriety is above 3.
 * It drives toward the player over the ground, keeps its cannon on the player and fires a pooled
 * police missile every shotInterval seconds. Once notoriety drops, it renews its traffic car and
 * deactivates. A destroyed traffic car halts all of this. The static ForcedSpawnedTank holds the
 * tank last marked as forced-spawned.
 */
using UnityEngine;
using System.Collections;

public class PoliceTank : MonoBehaviour
{
    public float currentSpeed;

    [Header("Shooting")]
    public PooledObjectType projectile;
    public Transform muzzle;
    public Transform cannonRoot;
    float shotElapsed;

    AIStateMachine aiStates;
    
    Transform transform;
    Rigidbody rigidbody;
    Vector3 groundNormal;
    bool isGrounded;
    bool active;
    bool isForcedSpawned;
    public static PoliceTank ForcedSpawnedTank;
    public TrafficSystemCar trcar;
    GameObject shot;

    [Header("Steering")]
    public float steeringPower = 1f;
    public float maxSpeed = 20;
    public float acceleration = 5;
    public bool IsForcedSpawned
    {
        get { return isForcedSpawned; }

        set
        {
            isForcedSpawned = value;
            // Setting the flag to false clears the static field, whichever tank it currently
            // holds.
            if (value)
            {
                ForcedSpawnedTank = this;
            }
            else
            {
                ForcedSpawnedTank = null;
            }
        }
    }

    public float shotInterval = 5;
    public float shotingDistance = 20;

    public void Despawn()
    {
        
        trcar.OnRenew();
        trcar.RandomizeColor();
        
        IsForcedSpawned = false;

        gameObject.SetActive(false);
    }

    void Awake()
    {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody>();
        trcar.RandomizeColor();
    }

    void OnEnable()
    {
        active = false;

        StartCoroutine(FirstFrame());
    }

    IEnumerator FirstFrame()
    {
        yield return null;

        active = true;
    }

    void Update()
    {
        if (trcar.isDestroyed)
            return;

        if (active)
        {
            if (ValidGameStatus())
            {
                ChasePlayer();
                Shoot();
            }
            else
            {
                Despawn();
               
            }
        }
    }

    bool ValidGameStatus()
    {
        return NotorietyManager.GetNotorietyLevel() > 3;
    }

    void ChasePlayer()
    {
        CheckGroundStatus();

        if (isGrounded)
        {
            Vector3 currentPosition = transform.position;
            Vector3 targetPosition = ThirdPersonPlayerController.PlayerTransform.position;

            Vector3 toTarget = targetPosition - currentPosition;
            // Projecting onto the ground normal keeps the heading along slopes. Distance is
            // measured after projection, so height differences do not count toward
            // shotingDistance.
            toTarget = Vector3.ProjectOnPlane(toTarget, groundNormal);
            float distance = toTarget.magnitude;
            toTarget /= distance;

            Quaternion desRot = Quaternion.LookRotation(toTarget);
            cannonRoot.rotation = desRot;

            // Within shotingDistance no new speed, heading or velocity is written.
            if (distance > shotingDistance)
            {

                Quaternion origRot = transform.rotation;
                Vector3 forvec = origRot * Vector3.forward;

                float dot = Vector3.Dot(toTarget, forvec);
                
                // Target speed scales with how well the hull faces the player. A dot of 1 gives
                // maxSpeed 20, sideways gives 0, and directly behind gives -20, so the tank backs
                // up while it turns.
                currentSpeed = Mathf.Lerp(currentSpeed, maxSpeed * dot, acceleration * Time.deltaTime);
                transform.rotation = Quaternion.Lerp(origRot, desRot, steeringPower * Time.deltaTime);

                rigidbody.velocity = transform.forward * currentSpeed;

            }
        }
    }

    void Shoot()
    {
        shotElapsed += Time.deltaTime;

        if (shotElapsed >= shotInterval)
        {
            shotElapsed = 0;

            shot = PoolingManager.Instantiate(PooledObjectType.PoliceMissile);

            if (shot != null)
            {
                shot.GetComponent<PoliceMissile>().speed = 40;
                shot.transform.position = muzzle.position;
                shot.transform.rotation = muzzle.rotation;
            }
            else
            {
                // When the pool is empty, the timer is set to half the interval, so the next try
                // comes after 2.5 s at the default interval of 5.
                shotElapsed = shotInterval / 2;
            }
        }
    }

    void CheckGroundStatus()
    {
        RaycastHit hit;

        // The ray starts one unit above the pivot and reaches 1.1 units, so ground up to 0.1 units
        // below the pivot counts as grounded.
        if (Physics.Raycast(transform.position + Vector3.up, -transform.up, out hit, 1.1f, (int)LayerMasks.Ground))
        {
            isGrounded = true;
            groundNormal = hit.normal;
        }
        else
        {
            isGrounded = false;
        }
    }

    System.Collections.IEnumerator SelfDestruct(WaitForSeconds delay)
    {
        yield return delay;

        aiStates.ChangeState((int)PoliceCarStates.Dead);
    }
}
