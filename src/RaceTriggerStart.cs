/*
 * A player in a vehicle starts the race and this trigger deactivates itself; a player on foot gets
 * a message instead.
 */
using UnityEngine;


public class RaceTriggerStart : MonoBehaviour
{
    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            if (GTA2GameManager.instance.PlayerInsideVehicle) {
                RaceMissionManager.PositionPlayerAndStartRace();
                gameObject.SetActive(false);
            }
            else {
                GTA2GameManager.instance.canvasController.DisplayText("You need a vehicle to start this mission");
            }
        }
    }
}
