/*
 * Keeps AutoAimHandler's shared candidate list in step with the colliders that enter and leave
 * this object's trigger. A collider on a layer in layerMask adds its HealthHandler on enter and
 * removes it on exit. If a collider tagged Person has no HealthHandler of its own, its child named
 * HealthCollider is used instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class AimTargetUpdater : MonoBehaviour
{
    public LayerMask layerMask;

    private void Awake()
    {
        // Replaces any inspector value, so only the HealthNPCs mask counts.
        layerMask = (int)LayerMasks.HealthNPCs;
    }
    private void OnTriggerEnter(Collider other)
    {
        // Shifts 1 left by the layer index to get that layer's bit, then tests the bit against the
        // mask.
        if (((1 << other.gameObject.layer) & layerMask) > 0)
        {
            HealthHandler health = other.GetComponent<HealthHandler>();
            if (health == null)
            {
                if (other.CompareTag("Person"))
                {
                    Transform health_transform = other.transform.Find("HealthCollider");
                    if (health_transform != null)
                    {
                        health = health_transform.GetComponent<HealthHandler>();
                        if (health != null)
                        {
                            // List.Add keeps duplicates: two enter events add two entries, and
                            // each matching exit removes only one.
                            AutoAimHandler.CollidersQuery.Add(health);
                        }
                    }
                }
            }
            else
            {
                AutoAimHandler.CollidersQuery.Add(health);
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (((1 << other.gameObject.layer) & layerMask) > 0)
        {
            HealthHandler health = other.GetComponent<HealthHandler>();
            if (health == null)
            {
                if (other.CompareTag("Person"))
                {
                    Transform other2 = other.transform.Find("HealthCollider");
                    if (other2 != null)
                    {
                        health = other2.GetComponent<HealthHandler>();
                        if (health != null)
                        {
                            AutoAimHandler.CollidersQuery.Remove(health);
                        }
                    }
                }
            }
            else
            {
                AutoAimHandler.CollidersQuery.Remove(health);
            }
        }
    }
}
