/*
 * Keeps a static list of the colliders from the selected layers that are inside this trigger; the
 * list is recreated empty on each enable.
 */
using System.Collections.Generic;
using UnityEngine;

public class PunchableDetector : MonoBehaviour
{
    public LayerMask layerMask;
    public static List<Collider> Hits;

    void OnEnable() {
        Hits = new List<Collider>();
    }

    void OnTriggerEnter(Collider other) {
        // Tests the collider's layer bit in the mask; for example, layer 8 is bit 256.
        if (((1 << other.gameObject.layer) & layerMask) > 0) {
            Hits.Add(other);
        }
    }

    void OnTriggerExit(Collider other) {
        if (((1 << other.gameObject.layer) & layerMask) > 0) {
            Hits.Remove(other);
        }
    }


}
