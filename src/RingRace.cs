/*
 * Deactivates the ring on player contact and advances the race.
 */
using UnityEngine;

public class RingRace : MonoBehaviour
{
    void OnTriggerEnter(Collider other) {
        if(other.CompareTag("Player")) {
            gameObject.SetActive(false);
            RaceMissionManager.RingPassed();
        }
    }
}
