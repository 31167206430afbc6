/*
 * Activates its mission index in MissionsManager while enabled and deactivates it when disabled.
 */
using UnityEngine;

public class RaidMission : MonoBehaviour
{
    public int RaidMissionIndex;


    void OnEnable()
    {
        MissionsManager.ActivateMission(RaidMissionIndex);
    }

    void OnDisable()
    {
        MissionsManager.DeactivateMission(RaidMissionIndex);
    }
}
