/*
 * Vetoes a pending lane change of the parent car by clearing its pathIsFree when a Vehicle-tagged
 * collider that is not part of the parent car enters.
 */
using UnityEngine;

public class TFCLaneChangeSensor : MonoBehaviour
{

    public TrafficSystemCar parent;

    void OnTriggerEnter(Collider other)
    {
        if (parent != null && parent.inicializado && other.CompareTag("Vehicle"))
        {
            Transform detectedObj = other.transform;
            if (!detectedObj.IsChildOf(parent.transform))
            {
                parent.pathIsFree = false;
            }
        }
    }
}
