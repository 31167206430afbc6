/*
 * Marks a mission's starting position as a trigger zone. When the player enters it while that
 * mission is not already active, it records the mission index in the shared MissionTriggered and
 * shows a start-raid popup. If the player is in a vehicle, Update shows the popup later, once they
 * are on foot. Leaving the zone hides the popup only if this starter still owns MissionTriggered.
 * Disabling the component resets the trigger and hides the popup.
 */
using UnityEngine;

public class MissionStarter : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The popup is held back while the player is in a vehicle and shown on the first frame
        // they are on foot inside the zone.
        if (!messageShown && triggered && !GTA2GameManager.instance.PlayerInsideVehicle) {
            MissionAvailablePopup.Show("Arrived at:\n" + MissionsManager.instance.missions[missionIndex].editorLabel + "\nStart Raid ?");
            messageShown = true;
        }
    }

    void OnDisable()
    {
        triggered = false;
        MissionAvailablePopup.Hide();
    }

    void OnTriggerEnter(Collider other)
    {
        if (!triggered && MissionsManager.ActiveMissionIndex != missionIndex && other.CompareTag("Player")) {
            MissionTriggered = missionIndex;
            if (!GTA2GameManager.instance.PlayerInsideVehicle) {
                MissionAvailablePopup.Show("Arrived at:\n" + MissionsManager.instance.missions[missionIndex].editorLabel + "\nStart Raid ?");
                messageShown = true;
            }

            triggered = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (triggered && other.CompareTag("Player")) {
            // Another starter may have overwritten MissionTriggered since entry, so only the
            // current owner hides the popup and resets it.
            if (MissionTriggered == missionIndex) {
                MissionTriggered = -1;
                MissionAvailablePopup.Hide();
                messageShown = false;
            }

            triggered = false;
        }
    }

    public int missionIndex;
    bool triggered;
    bool messageShown;

    /// <summary>
    /// Shared by every starter; -1 means no zone currently holds the player.
    /// </summary>
    static public int MissionTriggered = -1;
}
