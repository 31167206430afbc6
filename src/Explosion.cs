/*
 * Runs a pooled explosion. One frame after enabling, it places a pooled visual effect at its own
 * position and shakes the camera if the player is close. Half a second later it applies area
 * damage, and after four seconds it deactivates itself, which also hides the effect.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour
{
    public PooledObjectType explosionEffect;
    public float radius;
    public float power;
    GameObject effect;
    Transform transform;

    /// <summary>
    /// The buffer is static, so every instance shares it, and at most ten colliders are counted per
    /// blast.
    /// </summary>
    public static Collider[] colliders = new Collider[10];

    void Awake()
    {
        transform = GetComponent<Transform>();
    }

    void OnEnable()
    {
        StartCoroutine(FirstFrame());
    }

    IEnumerator FirstFrame()
    {
        yield return null;

        effect = PoolingManager.Instantiate(explosionEffect);

        if (effect != null)
        {
            effect.transform.position = transform.position;
        }

        StartCoroutine(Propagate(new WaitForSeconds(0.5f)));
        StartCoroutine(ShutDown(new WaitForSeconds(4)));
    }

    IEnumerator Propagate(WaitForSeconds delay)
    {
        // Chebyshev distance is the largest per-axis difference, so the shake fires when the
        // player is inside a cube reaching radius + 10 along each axis.
        if (MathfUtils.ChebyshevDistance(transform.position, ThirdPersonPlayerController.PlayerTransform.position) < radius+10)
        {
            GTA2GameManager.instance.cameraShake.ActivateCameraShake(0.35f, 0.35f);
        }
        yield return delay;
        DamageArea();
    }

    void OnDisable()
    {
        if (effect != null)
        {
            effect.SetActive(false);
        }
    }

    void DamageArea()
    {
        int colliderCount = Physics.OverlapSphereNonAlloc(transform.position, radius, colliders, (1 << 9) | (1 << 10) | (1 << 11) | (1 << 14) | (1 << 25), QueryTriggerInteraction.Ignore);

        // One damage description is built and passed to every HealthHandler found. Colliders
        // without a HealthHandler are skipped.
        DamageSource damage = new DamageSource();
        damage.radius = radius;
        damage.source = transform;
        damage.power = power;
        damage.type = DamageType.Explosion;

        for (int i = 0; i < colliderCount; i++)
        {
            HealthHandler healthHandler = colliders[i].GetComponent<HealthHandler>();

            if (healthHandler != null)
            {
                healthHandler.TakeDamage(damage);
            }
        }
    }

    IEnumerator ShutDown(WaitForSeconds time)
    {
        yield return time;

        gameObject.SetActive(false);
    }
}
