/*
 * While the player is inside this trigger, disables the linked water collider and blocks swimming,
 * and restores both on exit. It does nothing while the camera is in that water, that is, while
 * IsOn is set.
 */
using UnityEngine;

public class IgnoreWater : MonoBehaviour {
    public GTA2WaterCollision waterCollision;

    private void OnTriggerEnter(Collider other) {
        if (waterCollision.IsOn) {
            return;
        }
        if (other.CompareTag("Player")) {
            waterCollision.MyCollider.enabled = false;
            PlayerSwimZone.BlockSwim = true;
        }
    }

    private void OnTriggerExit(Collider other) {
        if (waterCollision.IsOn) {
            return;
        }
        if (other.CompareTag("Player")) {
            waterCollision.MyCollider.enabled = true;
            PlayerSwimZone.BlockSwim = false;
        }
    }
}
