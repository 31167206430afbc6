/*
 * Launches a rigidbody into a knockdown with a given velocity, optionally turning the launch speed
 * into damage, and watches vertical velocity in Update to raise the descent and end events. The
 * knockdown lives in isknocked, isGrounded and signCache: Knockdown sets them and Update clears
 * them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody))]
public class KnockableObject : MonoBehaviour
{
    public Bumper.BumperTag Tag;
    public Collider[] colliders;

    public UnityEvent onKnockdownStarted;
    public UnityEvent onDescentStarted;
    public UnityEvent onKnockdownEnded;

    private bool isknocked;
    private new Rigidbody rigidbody;

    public delegate void knockEvent();
    public knockEvent OnKnockdown;
    public knockEvent OnGetUp;

    public bool isGrounded = true;

    private float tolerance;
    private float signCache;
    private float time;

    private IDamageable damageable;
    public bool isDamageable;
    public KnockdownDamageConfigs damageConfigs;

    [Serializable]
    public struct KnockdownDamageConfigs
    {
        public float minSqrSpeed;
        public float maxSqrSpeed;
        public AnimationCurve damageCurve;
        public float damagePerUnit;
    }

    public bool isKnocked { get { return this.isknocked; } }

    private void Awake()
    {
        this.rigidbody = GetComponent<Rigidbody>();

        if (this.isDamageable)
            this.damageable = GetComponent(typeof(IDamageable)) as IDamageable;
    }

    private void Update()
    {
        if (isGrounded == false)
        {
            // signCache is 1 from launch until descent; Mathf.Sign(0) returns 1, so a vertical
            // speed of zero does not count as falling. Both checks run in the same frame and a
            // negative speed is always below 1, so the knockdown ends on the very frame descent
            // starts.
            if (this.onDescentStarted != null && this.signCache > 0f)
            {
                this.time += Time.deltaTime;

                if (Mathf.Sign(this.rigidbody.velocity.y) < 0)
                {
                    this.signCache = -1f;
                    this.onDescentStarted.Invoke();
                }

                if (this.signCache < 0)
                {
                    if (this.rigidbody.velocity.y < 1f)
                    {
                        this.isGrounded = true;
                        this.isknocked = false;

                        if (this.onKnockdownEnded != null)
                            this.onKnockdownEnded.Invoke();

                        if (this.OnGetUp != null)
                            this.OnGetUp.Invoke();
                    }
                }
            }
        }   
    }

    public float Knockdown(Vector3 velocity)
    {
        // A second knockdown while still knocked is ignored and returns 0.
        if (this.isknocked == true)
            return 0f;

        this.isGrounded = false;
        this.rigidbody.velocity = velocity;

        this.isknocked = true;
        this.signCache = 1f;

        if (this.onKnockdownStarted != null)
            this.onKnockdownStarted.Invoke();

        if (this.OnKnockdown != null)
            this.OnKnockdown.Invoke();

        if (this.isDamageable)
        {
            float velocitySqrMag = velocity.sqrMagnitude;
            // Damage scales with squared speed between minSqrSpeed and maxSqrSpeed: with a max of
            // 400, the test launch (0,15,3) has 234, so the curve is read at 0.585 and multiplied
            // by damagePerUnit; above the max it is read at 1. A damaging knockdown also scares
            // active pedestrians.
            if (velocitySqrMag > this.damageConfigs.minSqrSpeed)
            {
                if (velocitySqrMag > this.damageConfigs.maxSqrSpeed)
                    velocitySqrMag = this.damageConfigs.maxSqrSpeed;

                DamageSource damage = new DamageSource();
                damage.type = DamageType.Normal;
                damage.power = this.damageConfigs.damageCurve.Evaluate(velocitySqrMag / this.damageConfigs.maxSqrSpeed) * this.damageConfigs.damagePerUnit;

                this.damageable.TakeDamage(damage);
                GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians();
            }
        }

        this.time = 0f;

        // Returns the vertical launch speed divided by 4.9; 15 gives about 3.06.
        return velocity.y / 4.9f;
    }

    public void SetCollidersActive(bool enabled)
    {
        for (int i = 0; i < this.colliders.Length; ++i)
        {
            this.colliders[i].enabled = enabled;
        }
    }

    [ContextMenu("KnockTest")]
    public void KnockTestContext()
    {
        // Context-menu test launch of (0,15,3), which has a squared speed of 234.
        Vector3 direction = Vector3.forward * 3f + Vector3.up * 15f;

        this.Knockdown(direction);

    }
}
