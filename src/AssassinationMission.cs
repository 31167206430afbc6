/*
 * Runs an assassination mission. On enable it spawns one randomly chosen pooled target, tags it
 * with an AssassinationTarget component and points the objective at it. The static
 * TargetEliminated flag, shared by every instance, drives the rest: setting it to true shows the
 * third task text, moves the objective to the garage nearest the player, lets that garage finish
 * the mission and raises notoriety.
 */
using UnityEngine;

public class AssassinationMission : MonoBehaviour {
    public PooledObjectType[] targetTypes;
    public GameObject target;
    private static bool targetEliminated;
    public static bool TargetEliminated
    {
        get { return targetEliminated; }
        set {
            // Only a real change runs the branch, so setting true twice shows no second message
            // and adds no second notoriety raise.
            if (value != targetEliminated)
            {
                targetEliminated = value;
                if (targetEliminated)
                {
                    GTA2GameManager.instance.canvasController.DisplayText(GlobalMissionsManager.CurrentActiveMission().tasks[2]);
                    GlobalMissionsManager.SetObjectivePosition(Garage.GetClosestTo(ThirdPersonPlayerController.PlayerTransform.position).transform.position, true);
                    Garage.FinishMissionOnClear = true;
                    NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.VIPKill);
                }
            } 
        }
    }
    public void OnEnable()
    {
        int typeIndex = Random.Range(0, targetTypes.Length);

        target = PoolingManager.Instantiate(targetTypes[typeIndex]);
        if (target.GetComponent<AssassinationTarget>() == null)
        {
            target.AddComponent<AssassinationTarget>();
        }

        GlobalMissionsManager.SetObjectivePosition(target.transform.position, true);
        TargetEliminated = false;
        Garage.FinishMissionOnClear = false;
    }
    public void OnDisable()
    {
        if (target != null)
        {
            target.SetActive(false);
        }
        TargetEliminated = false;
        Garage.FinishMissionOnClear = false;

    }
}
