/*
 * Wraps one weapon's Animator so callers can set its named parameters through cached hashes, and
 * exposes the weapon's muzzle point, shot particle and event holder. Reset fills the hashes and
 * references in the editor. They are serialized but hidden, so play mode uses the stored values.
 * Awake only fetches the event holder from the same object.
 */
using UnityEngine;
[RequireComponent(typeof(Animator))]
public class FPSWeaponAnimationController : MonoBehaviour {

    [SerializeField, HideInInspector]public Animator animator;

    [SerializeField, HideInInspector] private int reloadID;
    [SerializeField, HideInInspector] private int lastReloadID;
    [SerializeField, HideInInspector] private int selectID;
    [SerializeField, HideInInspector] private int forwardID;
    [SerializeField, HideInInspector] private int shootingID;
    [SerializeField, HideInInspector] private int animationAvailableID;
    [SerializeField, HideInInspector] private int zoomAmountID;
    [SerializeField, HideInInspector] private int scopeID;

    public Transform Muzzle;
    public ParticleSystem ShootParticle;
    public FPSWeaponAnimationEventsHolder Events;
    /// <summary>
    /// Transform reference assigned in Reset. It hides the inherited transform property for code
    /// that reads it through this type.
    /// </summary>
    public Transform transform;

    /// <summary>
    /// Runs when the component is added or reset in the editor. Hashing each parameter name once
    /// lets every setter below skip string lookups.
    /// </summary>
    private void Reset()
    {
        animator = GetComponent<Animator>();
        selectID = Animator.StringToHash("SelectedWeapon");
        animationAvailableID = Animator.StringToHash("AnimationAvailable");
        forwardID = Animator.StringToHash("Forward");
        shootingID = Animator.StringToHash("Shooting");
        reloadID = Animator.StringToHash("Reloading");
        lastReloadID = Animator.StringToHash("LastReload");
        zoomAmountID = Animator.StringToHash("ZoomAmount");
        scopeID = Animator.StringToHash("Scope");

        transform = base.transform;
        // The muzzle must be a direct child named "Muzzle". When there is none, ShootParticle
        // stays unassigned.
        Muzzle = transform.Find("Muzzle");
        if (Muzzle != null)
        {
            ShootParticle = Muzzle.GetComponentInChildren<ParticleSystem>();
        }
    }

    private void Awake()
    {
        Events = GetComponent<FPSWeaponAnimationEventsHolder>();
    }

    public void SetSelectedWeapon(int index)
    {
        animator.SetInteger(selectID, index);
    }

    public void TriggerReload()
    {
        animator.SetTrigger(reloadID);
    }

    public void TriggerLastReload()
    {
        animator.SetTrigger(lastReloadID);
    }


    public void SetForward(float forward)
    {
        animator.SetFloat(forwardID, forward);
    }

    public void SetShooting(bool shooting)
    {
        animator.SetBool(shootingID, shooting);
    }


    /// <summary>
    /// Reads the animator's current Shooting bool instead of a cached copy.
    /// </summary>
    public bool GetShooting()
    {
        return animator.GetBool(shootingID);
    }

    public void SetScope(bool scope)
    {
        animator.SetBool(scopeID, scope);
    }

    public void SetZoomAmount(float amount)
    {
        animator.SetFloat(zoomAmountID, amount);
    }

    public void SetAnimationAvailable(bool available)
    {
        animator.SetBool(animationAvailableID, available);
    }
}
