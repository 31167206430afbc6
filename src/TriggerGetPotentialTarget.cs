/*
 * Tracks the VehicleFindScript objects currently inside this trigger in the public targets list,
 * adding each at most once on entry and removing it on exit; RemoveFromTargetsList lets other code
 * drop one outside the trigger events.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerGetPotentialTarget : MonoBehaviour
{

    public List<VehicleFindScript> targets;

    void OnTriggerEnter(Collider Other)
    {
        if (Other.GetComponent<VehicleFindScript>() != null &&
            !targets.Contains(Other.GetComponent<VehicleFindScript>()))
        {
            targets.Add(Other.GetComponent<VehicleFindScript>());
        }
    }

    void OnTriggerExit(Collider Other)
    {
        if (Other.GetComponent<VehicleFindScript>() != null)
        {
            targets.Remove(Other.GetComponent<VehicleFindScript>());
        }
    }

    public void RemoveFromTargetsList(VehicleFindScript target)
    {
        if (targets.Contains(target))
        {
            targets.Remove(target);
        }
    }
}
