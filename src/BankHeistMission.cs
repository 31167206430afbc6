/*
 * Runs a bank heist objective against a Bank. OnEnable resets every counter and flag, renews the
 * bank, points the objective 22 units above it, and subscribes to the bank's events and to player
 * death; OnDisable renews the bank again and removes those handlers. ATM and safe box destructions
 * are counted separately. Whichever target count is reached second calls HeistCompleted, which
 * points the objective at the garage closest to the player and sets Garage.FinishMissionOnClear.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using static GlobalMissionsManager;

public class BankHeistMission : MonoBehaviour
{
    public int ATMToRobCount = 6;

    public int SafeBoxToRobCount = 1;

    public bool HeistComplete;

    public Bank bank;

    int atmDestroyedCount;

    int safeBoxDestroyedCount;

    public bool ArrivedAtBank;

    public bool ATMsDestroyed;
    public bool SafeBoxesDestroyed;

    private void Awake()
    {
        // OnEnable and OnDisable dereference bank, so a Bank must be assigned or found in the
        // scene here.
        if (bank == null)
        {
            bank = FindObjectOfType<Bank>();
        }
    }


    private void OnEnable()
    {
        Garage.FinishMissionOnClear = false;
        HeistComplete = false;

        safeBoxDestroyedCount = 0;
        SafeBoxesDestroyed = false;

        ArrivedAtBank = false;

        atmDestroyedCount = 0;
        ATMsDestroyed = false;

        GlobalMissionsManager.SetObjectivePosition(bank.transform.position + Vector3.up * 22f, true);

        bank.RenewBank();

        bank.OnATMDestroyed += OnATMDestroyed;
        bank.OnSafeBoxDestroyed += OnSafeBoxDestroyed;

        bank.OnEnteredBank += OnBankEntered;
        bank.OnLeftBank += OnLeftBank;
        GTA2GameManager.OnPlayerDeath += GlobalMissionsManager.FailMission;
    }

    private void OnDisable()
    {
        bank.RenewBank();

        bank.OnATMDestroyed -= OnATMDestroyed;
        bank.OnSafeBoxDestroyed -= OnSafeBoxDestroyed;

        bank.OnEnteredBank -= OnBankEntered;
        bank.OnLeftBank -= OnLeftBank;

        Garage.FinishMissionOnClear = false;

        GTA2GameManager.OnPlayerDeath -= GlobalMissionsManager.FailMission;
    }

    /// <summary>
    /// Counts one ATM; with ATMToRobCount 6 the sixth call sets ATMsDestroyed and shows task 2, and
    /// every later call returns at the guard.
    /// </summary>
    public void OnATMDestroyed()
    {
        if (ATMsDestroyed)
            return;

        atmDestroyedCount++;

        if (atmDestroyedCount >= ATMToRobCount)
        {
            ATMsDestroyed = true;

            // Expects the active mission to have at least four tasks, since HeistCompleted reads
            // index 3.
            GTA2GameManager.instance.canvasController.DisplayText(CurrentActiveMission().tasks[2]);

            //Mission complete
            if (SafeBoxesDestroyed)
            {
                HeistCompleted();
            }
        }
    }

    public void OnSafeBoxDestroyed()
    {
        if (SafeBoxesDestroyed)
            return;

        safeBoxDestroyedCount++;

        if (safeBoxDestroyedCount >= SafeBoxToRobCount)
        {
            SafeBoxesDestroyed = true;

            //Mission complete
            if (ATMsDestroyed)
            {
                HeistCompleted();
            }
        }
    }

    public void OnBankEntered()
    {
        ArrivedAtBank = true;
    }

    public void OnLeftBank()
    {
        ArrivedAtBank = false;
    }

    Garage tempGarage;


    public void HeistCompleted()
    {
        HeistComplete = true;

        // GetClosestTo may return null, in which case the objective marker stays where it was.
        tempGarage = Garage.GetClosestTo(ThirdPersonPlayerController.PlayerTransform.position);

        GTA2GameManager.instance.canvasController.DisplayText(CurrentActiveMission().tasks[3]);

        if (tempGarage != null)
        {
            GlobalMissionsManager.SetObjectivePosition(tempGarage.transform.position,true);
        }

        Garage.FinishMissionOnClear = true;
    }


    void Update()
    {
    }
}
