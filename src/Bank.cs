/*
 * Tracks a bank's robbery state. The trigger raises enter and leave events for the Player tag.
 * DestroyATM and DestroySafeBox call UpdatePlayerMoney with 1000 or 5000, spawn MoneyP pickups,
 * hide the target by scaling it to zero, raise notoriety and fire their events. Both call RobBank,
 * which plays the AudioSource once until RenewBank resets it. Update renews the bank, including
 * every child HealthHandler, once the player is outside the trigger and more than 30 units away by
 * MathfUtils.ChebyshevDistance.
 */
using UnityEngine;

public class Bank : MonoBehaviour
{
    /// <summary>
    /// True while a Player-tagged collider is inside the trigger; Update never renews the bank
    /// while this holds.
    /// </summary>
    bool Triggered;

    AudioSource myAudio;

    /// <summary>
    /// Guards RobBank so the audio starts only on the first destruction; within this class only
    /// RenewBank clears it.
    /// </summary>
    bool BankIsRobbed;

    public GameObject MoneyP;

    public delegate void BankEvent();


    public BankEvent OnATMDestroyed;
    public BankEvent OnSafeBoxDestroyed;

    public BankEvent OnEnteredBank;
    public BankEvent OnLeftBank;

    void Start()
    {
        myAudio = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Triggered = true;

            if (OnEnteredBank != null)
                OnEnteredBank();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Triggered = false;

            if (OnLeftBank != null)
                OnLeftBank();
        }
    }

    void RobBank()
    {
        if (!BankIsRobbed)
        {
            myAudio.Play();
            BankIsRobbed = true;
        }
    }




    /// <summary>
    /// Undoes the zero scale applied by DestroyATM or DestroySafeBox.
    /// </summary>
    public void RenewATM(Transform CurrentAtm)
    {
        CurrentAtm.localScale = Vector3.one;
    }

    public void DestroyATM(Transform CurrentAtm)
    {
        GTA2GameManager.instance.canvasController.UpdatePlayerMoney(1000f, false);

        // The pickup appears 2.7 units above the ATM and keeps the prefab's own rotation.
        Instantiate(MoneyP, CurrentAtm.position + Vector3.up * 2.7f, MoneyP.transform.rotation);

        CurrentAtm.localScale = Vector3.zero;

        RobBank();

        NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.DestroyATM);

        if (OnATMDestroyed != null)
            OnATMDestroyed();
    }

    public void DestroySafeBox(Transform CurrentAtm)
    {
        GTA2GameManager.instance.canvasController.UpdatePlayerMoney(5000f, false);

        Instantiate(MoneyP, CurrentAtm.position + (Vector3.up * 2f) + (Vector3.right * 2), MoneyP.transform.rotation);
        Instantiate(MoneyP, CurrentAtm.position + (Vector3.up * 2f), MoneyP.transform.rotation);

        CurrentAtm.localScale = Vector3.zero;

        RobBank();

        NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.DestroySafeBox);

        if (OnSafeBoxDestroyed != null)
            OnSafeBoxDestroyed();
    }

    public void RenewBank()
    {
        BankIsRobbed = false;
        myAudio.Stop();

        HealthHandler[] ListHandler = GetComponentsInChildren<HealthHandler>();

        for (int i = 0; i < ListHandler.Length; i++)
        {
            ListHandler[i].Renew();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!Triggered && BankIsRobbed && MathfUtils.ChebyshevDistance(transform.position, ThirdPersonPlayerController.PlayerTransform.position) > 30f)
        {
            RenewBank();
        }
    }
}
