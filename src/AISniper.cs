/*
 * Makes an AI turn toward the player every frame and fire a hitscan shot every shotInterval
 * seconds. Enabling it puts the Animator into the armed combat stance and restarts the shot timer,
 * so the first shot comes a full interval later. Nothing happens while
 * ThirdPersonPlayerController.PlayerTransform is null, and the timer does not advance then.
 */
using UnityEngine;

public class AISniper : MonoBehaviour
{
    public DamageSource damage;
    public float shotInterval = 15f;
    public AudioClip shotNoise;
    private AudioSource audioSource;
    private Transform transform;
    private float shotElapsed;
    private IDamageable damageable;

    private void Awake()
    {
        transform = GetComponent<Transform>();
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {

    }

	void OnEnable()
	{
		shotElapsed = 0;
        GetComponent<Animator>().SetBool((int)ThirdPersonCombatAnimatorControllerParameter.InCombat, true);
		GetComponent<Animator>().SetInteger((int)ThirdPersonCombatAnimatorControllerParameter.SelectedWeapon, 2); // Guard: the armed stance that PoliceBehaviour sets on the same parameter
	}

	void Update()
    {
        if (ThirdPersonPlayerController.PlayerTransform != null)
        {
            Vector3 desiredDir = ThirdPersonPlayerController.PlayerTransform.position - transform.position;
            // The shot keeps the vertical component because it is copied before y is zeroed for
            // the upright body rotation.
            Vector3 shootingDir = desiredDir;
            desiredDir.y = 0;
            // The body faces 45 degrees to the left of the player rather than straight at it.
            desiredDir = Quaternion.AngleAxis(-45.0f, Vector3.up) * desiredDir;
            transform.rotation = Quaternion.LookRotation(desiredDir);

            //shooting handling
            shotElapsed += Time.deltaTime;
            if (shotElapsed >= shotInterval)
            {
                Ray damageRay;
                damageRay = new Ray();
                damageRay.direction = shootingDir;
                // The ray starts one unit above the pivot, reaches 50 units, and hits only the
                // EnemyShot layers.
                damageRay.origin = transform.position + Vector3.up * 1f;
                shotElapsed = 0f;
                if (shotNoise != null && audioSource != null)
                {
                    audioSource.PlayOneShot(shotNoise);
                }

                RaycastHit rayHit;
                if (Physics.Raycast(damageRay, out rayHit, 50, (int)LayerMasks.EnemyShot))
                {
                    // IDamageable is looked up on rayHit.transform, which is the attached
                    // Rigidbody's object when there is one.
                    damageable = rayHit.transform.GetComponent(typeof(IDamageable)) as IDamageable;
                    if (damageable != null)
                    {
                        damageable.TakeDamage(damage);
                    }

                }
            }
        }
    }
}
