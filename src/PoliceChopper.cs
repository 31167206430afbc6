/*
 * Steers a chopper around the player's transform. It closes in when farther than maxDistance,
 * backs away when nearer than minDistance and hovers while aiming in between, shooting pooled
 * projectiles every fireRate seconds except while closing in. OnDeath switches it to a wreck
 * state: Update winds the animator down over five seconds, spawns a last explosion and then stops
 * updating until OnRenew restores the chopper.
 */
using UnityEngine;

public class PoliceChopper : MonoBehaviour
{
    public Transform target;
    public PooledObjectType shot;
    public Transform gun;
    float shotElapsed;
    GameObject shotGameObject;
    GameObject Explo;



    [Range(0f, 1f)]
    public float preferedAngle = 0.88f;
    public float speedY = 60;
    public float speedX = 20;
    public float minDistance = 10;
    public float maxDistance = 30;
    public float fireRate = 5;
    public Rigidbody myBody;
    bool IsDestroyed;
    float timerDestroy = 1.0f;
    public HealthHandler myHealth;
    public AudioSource[] myAudios;
    public MeshRenderer myMesh;
    Material SavedMaterial;
    public Animator animator;
    bool UpdateLocked;
    void OnEnable()
    {
        target = ThirdPersonPlayerController.PlayerTransform;
        myAudios[0].Play();
        myAudios[1].Play();
    }
    void Start()
    {

    }

    /// <summary>
    /// Repeated calls are ignored until OnRenew runs. The current material is saved so OnRenew can
    /// put it back, and the body becomes non-kinematic so physics takes over.
    /// </summary>
    public void OnDeath()
    {
        if (IsDestroyed == true) return;

        SavedMaterial = myMesh.material;
        myMesh.material = GTA2GameManager.instance.rendering.materials[0];
        myBody.isKinematic = false;
        myBody.AddExplosionForce(500, transform.position + Vector3.right * 3, 90);
        Vector3 newVec = (transform.position + transform.right - transform.position).normalized;
        Quaternion VectorQtn = Quaternion.Euler(newVec);
        myBody.MoveRotation(VectorQtn);

        // Two pooled explosions are placed, one at the chopper and one a unit behind it. Any
        // explosion the pool cannot supply is skipped.
        for (int i = 0; i < 2; i++)
        {
            Explo = PoolingManager.Instantiate(PooledObjectType.Explosion);
            if (Explo == null)
                continue;
            if (i == 0)
                Explo.transform.position = transform.position;
            else
                Explo.transform.position = transform.position - transform.forward;
        }
        IsDestroyed = true;
    }

    public void OnRenew()
    {
        if (IsDestroyed == true)
        {
            UpdateLocked = false;
            timerDestroy = 1.0f;
            myMesh.material = SavedMaterial;
            myBody.isKinematic = true;
            animator.enabled = true;
            animator.SetFloat("Speed", 1);
        }
        IsDestroyed = false;
    }

    void Update()
    {
        if (UpdateLocked)
            return; 

        if (IsDestroyed == true)
        {
            // Dividing by 5 makes the timer fall from 1 to 0 over five seconds, and the animator
            // speed follows it down.
            timerDestroy -= Time.deltaTime / 5;
            animator.SetFloat("Speed", timerDestroy);
            if (timerDestroy < 0)
            {
                Explo = PoolingManager.Instantiate(PooledObjectType.Explosion);
                if (Explo != null)
                    Explo.transform.position = transform.position;
                animator.enabled = false;
                UpdateLocked = true;
            }
            return;
        }

        Vector3 target_position = target.position;
        Vector3 currentPosition = transform.position;
        Vector3 fwd = target_position - currentPosition;
        Vector3 XZ_fwd = fwd;
        XZ_fwd.y = 0;

        float distance = fwd.magnitude;
        if (distance > maxDistance)
        {
            Move(target_position, 1, fwd, XZ_fwd, distance);
        }
        else if (distance < minDistance)
        {
            Move(target_position + Vector3.up * 50, -1, fwd, XZ_fwd, distance);
            if (shotElapsed > fireRate)
            {
                shotElapsed = 0f;
                Shoot(fwd);
            }
        }
        else
        {
            AimAt(target_position, fwd, XZ_fwd, distance);
            if (shotElapsed > fireRate)
            {
                shotElapsed = 0f;
                Shoot(fwd);
            }
        }

        // The timer keeps running while the chopper closes in, so a shot can fire on the first
        // frame it comes within range.
        shotElapsed += Time.deltaTime;
    }

    private void Shoot(Vector3 direction)
    {
        // A shot needs the player within 60 units on every axis and a ray along the aim direction
        // that hits the masked layers within 60 units.
        if (MathfUtils.ChebyshevDistance(transform.position, ThirdPersonPlayerController.PlayerTransform.position) <= 60 &&
            Physics.Raycast(transform.position, direction, 60, (1 << 8) | (1 << 11)))
        {
           
            shotGameObject = PoolingManager.Instantiate(shot);

            if (shotGameObject != null)
            {
                shotGameObject.transform.position = gun.transform.position;
                shotGameObject.transform.rotation = Quaternion.LookRotation(direction);
            }
        }
    }

    private void AimAt(Vector3 target, Vector3 hip, Vector3 cat, float distance)
    {
        cat.Normalize();
        // Dividing by distance normalizes hip, so the dot product is the cosine of the angle
        // between the line to the target and the horizontal.
        hip /= distance;

        float dt = Vector3.Dot(hip, cat);
        // t sets the climb rate. A level target gives dt 1 and t 0.12, a climb of 7.2 units/s at
        // the default settings. At dt 0.88, about 28 degrees, t is 0 and height holds. Steeper
        // lines of sight give a negative t, so the chopper descends.
        float t = m_Lerp(0, 1, 1 - (preferedAngle / dt));
        transform.position += Vector3.up * t * speedY * Time.deltaTime;

        // The horizontal heading is pitched by the elevation angle about the chopper's right axis.
        // The rotation then eases toward that heading by deltaTime each frame.
        cat = Quaternion.AngleAxis(Mathf.Acos(dt) * Mathf.Rad2Deg, transform.right) * cat;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(cat), Time.deltaTime);
    }

    private void Move(Vector3 target, float direction, Vector3 hip, Vector3 cat, float distance)
    {
        cat.Normalize();
        hip /= distance;

        float dt = Vector3.Dot(hip, cat);
        float t = m_Lerp(0, 1, 1 - (preferedAngle / dt));
        // A direction of -1 reverses the horizontal move and flips the pitch axis, so the chopper
        // retreats while following the same height rule as AimAt.
        transform.position += Vector3.up * t * speedY * Time.deltaTime + cat * speedX * direction * Time.deltaTime;
        cat = Quaternion.AngleAxis(Mathf.Acos(dt) * Mathf.Rad2Deg, transform.right * direction) * cat;
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(cat), Time.deltaTime);
    }

    float m_Lerp(float a, float b, float t)
    {
        return a + (b - a) * t;
    }

}
