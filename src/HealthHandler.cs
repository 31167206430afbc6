/*
 * Holds health and armor for a character or vehicle and resolves each hit in TakeDamage. Armor
 * absorbs damage first; the hit then spawns fire and blood effects, and a killing blow plays the
 * scream, drops money or kills the player, starts a death animation and raises the death events.
 * Renew runs on every enable, restoring full values and clearing any attached fire so reused
 * objects come back fresh. Listeners get both UnityEvents and plain delegates, and OnDamageTaken
 * fires after everything else an accepted hit does, including a killing one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HealthHandler : MonoBehaviour, IDamageable
{
    #region PUBLIC_VARIABLES

    public UnityEvent onDeath, onRenew;

    public delegate void onDamageTaken(DamageSource source);
    public onDamageTaken OnDamageTaken;
    public delegate void voidHealthEvent();
    public voidHealthEvent OnDeath;
    public voidHealthEvent OnRenew;
    public float maxHealth = 50, currentHealth = 50, currentArmor = 25, maxArmor = 25;
    public bool Invincible;

    public Transform centerOfMass;

    #endregion

    #region PRIVATE_VARIABLES

    private Collider bodyCollider;
    private bool isAlive;

    private AnimationActionsController actions;
    private PedestrianActionsController PedestrianActions;
    public bool isNotAGoodCop;
    [HideInInspector]
    public AudioSource thisAudio;

    public bool isMan, isPlayer, IsVehicle;
    private GameObject Money;
    [HideInInspector]
    public GameObject MyFire;
    public bool IsChild;
    private GameObject TargetGameObject;
    private Animator animator;
    public bool IsPolice;
    private WaitForSeconds wait01 = new WaitForSeconds(0.1f);

    #endregion

    #region PUBLIC_PROPERTIES

    public Transform CenterOfMass { get { return centerOfMass; } }
    public Collider BodyCollider { get { return bodyCollider; } }
    public bool IsAlive { get { return isAlive; } }
    public DamageSource LastDamage { get; set; }
    public bool hasBlood = true;

    #endregion

    /// <summary>
    /// With IsChild set, the parent object is treated as the owner, so the animator, collider and
    /// action controllers are looked up there. A missing centerOfMass falls back to a humanoid's
    /// spine bone, else to the owner's transform.
    /// </summary>
    private void Awake()
    {
        if (IsChild)
        {
            TargetGameObject = transform.parent.gameObject;
        }
        else
        {
            TargetGameObject = gameObject;
        }
        animator = TargetGameObject.GetComponent<Animator>();
        bodyCollider = TargetGameObject.GetComponent<Collider>();
        actions = TargetGameObject.GetComponent<AnimationActionsController>();
        PedestrianActions = TargetGameObject.GetComponent<PedestrianActionsController>(); 
       
        if (centerOfMass == null)
        {
            if (TargetGameObject.GetComponent<Animator>() != null && TargetGameObject.GetComponent<Animator>().isHuman)
            {
                centerOfMass = TargetGameObject.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Spine);
                if (centerOfMass == null)
                {
                    centerOfMass = TargetGameObject.transform;
                }
            }
            else
            {
                centerOfMass = TargetGameObject.transform;
            }
        }
    }

    private void Start()
    {
        // Vehicles keep their own clip; others get one random scream, chosen once per object and
        // played on death.
        thisAudio = TargetGameObject.GetComponent<AudioSource>();
        if (thisAudio != null && !IsVehicle)
        {
            if (isMan)
            {

                thisAudio.clip = GTA2GameManager.instance.effectsM.ManScream[Random.Range(0, GTA2GameManager.instance.effectsM.ManScream.Length)];
            }
            else
            {
                thisAudio.clip = GTA2GameManager.instance.effectsM.WomanScream[Random.Range(0, GTA2GameManager.instance.effectsM.WomanScream.Length)];
            }
        }
    }

    private void OnEnable()
    {
        Renew();
    }

    public void Renew()
    {
        currentHealth = maxHealth;
        currentArmor = maxArmor;
        isAlive = true;
        if (onRenew != null)
        {
            onRenew.Invoke();
        }
        // The fire is a pooled object, so it is only deactivated; clearing MyFire lets the next
        // fire hit spawn a new one.
        if (MyFire != null)
        {
            MyFire.SetActive(false);
            MyFire = null;
        }
        if (!IsVehicle && thisAudio != null)
        {
            thisAudio.Stop();
        }
        if (OnRenew != null)
        {
            OnRenew.Invoke();
        }
    }

    public void TakeDamage(DamageSource source)
    {
        // Hits are ignored while invincible, after death or while this component is inactive, so
        // the death sequence below cannot run twice.
        if (Invincible)
            return;
        if (!isAlive || !isActiveAndEnabled)
            return;

        // Armor absorbs first and overflow spills into health: armor 5, health 50 and power 12
        // leave armor at -7 and health at 43. Armor then stays negative, so later hits go straight
        // to health.
        if (currentArmor > 0f)
        {
            currentArmor -= source.power;
            if (currentArmor < 0f)
            {
                // For the player, an explosion overflow deeper than 1 is replaced by 3, so it
                // costs exactly 3 health.
                if (isPlayer && source.type == DamageType.Explosion && currentArmor < -1)
                {
                    currentArmor = -3;
                }
                currentHealth += currentArmor;
            }
        }
        else
        {
            // A player explosion with more than 5 health is cut to leave 3: health 40 makes power
            // 37 and health ends at 3. OnDamageTaken receives the rewritten power.
            if (isPlayer && source.type == DamageType.Explosion && currentHealth > 5)
            {
                source.power = currentHealth - 3;
            }
            currentHealth -= source.power;
        }

        // Only one fire at a time: it is parented to the owner at the hit point, keeping its world
        // position, tilted -90° on X, and told to keep damaging this handler.
        if (source.type == DamageType.Fire && MyFire == null)
        {
            MyFire = PoolingManager.Instantiate(PooledObjectType.MovableObjectFire);
            MyFire.transform.position = source.HitPoint;
            MyFire.transform.SetParent(TargetGameObject.transform, true);
            MyFire.transform.localEulerAngles = new Vector3(-90, 0, 0);
            MyFire.GetComponent<GetHealthHandlerAndApllyContinuousDamage>().SetTarget(this);
        }
        if (hasBlood)
        {
            GTA2GameManager.instance.CreateBloodParticle(source.HitPoint);
        }
        if (currentHealth <= 0f)
        {
            if (isPlayer)
            {
                GTA2GameManager.instance.KillPlayer();
            }
            else
            {
                Money = PoolingManager.Instantiate(PooledObjectType.Money);
                if (Money != null)
                {
                    Money.transform.position = TargetGameObject.transform.position + new Vector3(0, 0.1f, 0);
                }
            }
            if (!IsVehicle && thisAudio != null)
            {
                thisAudio.loop = false;
                thisAudio.Play();
            }
            if (hasBlood)
            {
                GTA2GameManager.instance.CreateBloodSplash(transform.position, new Vector3(0f, 0.05f, 0f));
            }
            if (actions != null)
            {
                // isNotAGoodCop defers the death animation to PoliceDeathAnimation; otherwise a
                // 50/50 roll picks falling forward or backward.
                if (isNotAGoodCop)
                {
                    StartCoroutine(PoliceDeathAnimation());
                }
                else
                {
                    if(isPlayer)
                    {
                        actions.StopAction();
                    }
                    if (Random.Range(0f, 1f) >= 0.5f)
                    {
                        actions.StartAction(AnimationActionsController.Actions.DieForward, false);
                    }
                    else
                    {
                        actions.StartAction(AnimationActionsController.Actions.DieBackwards, false);
                    }
                }
            }
            else if (PedestrianActions != null)
            {
                if (isNotAGoodCop)
                {
                    StartCoroutine(PoliceDeathAnimation());
                }
                else
                {
                    // A pedestrian already playing the uppercut or stealth-kill victim animation
                    // keeps it; the check compares the current state's short-name hash with those
                    // enum values.
                    int currentAnimation = PedestrianActions.animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
                    if (currentAnimation != (int)PedestrianActionsController.PedestrianActions.UppercutVictim && currentAnimation != (int)PedestrianActionsController.PedestrianActions.StealthKillVictim)
                    {
                        if (Random.Range(0f, 1f) >= 0.5f)
                        {
                            PedestrianActions.StartAction(PedestrianActionsController.PedestrianActions.DieForward, 0f);
                        }
                        else
                        {
                            PedestrianActions.StartAction(PedestrianActionsController.PedestrianActions.DieBack, 0f);
                        }
                    }
                }
            }
            
            // isAlive is cleared before the death events fire, so listeners already see IsAlive
            // false and any further hits are refused.
            isAlive = false;
            if (onDeath != null)
            {
                onDeath.Invoke();
            }
            if (OnDeath != null)
            {
                OnDeath.Invoke();
            }
        }

        // EnemyController listens here to cut its shooting window short.
        if (OnDamageTaken != null)
        {
            OnDamageTaken.Invoke(source);
        }
    }

    /// <summary>
    /// Waits one frame and then 0.1 s, using the cached WaitForSeconds, before choosing a death
    /// animation, and skips it if the uppercut victim animation is playing.
    /// </summary>
    IEnumerator PoliceDeathAnimation()
    {
        yield return null;
        yield return wait01;
        int currentAnimation = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        if (currentAnimation != (int)PedestrianActionsController.PedestrianActions.UppercutVictim )
        {
            if (Random.Range(0f, 1f) >= 0.5f)
            {
                PedestrianActions.StartAction(PedestrianActionsController.PedestrianActions.DieForward, 0f);
            }
            else
            {
                PedestrianActions.StartAction(PedestrianActionsController.PedestrianActions.DieBack, 0f);
            }
        }
    }
}
