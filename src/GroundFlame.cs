using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroundFlame : MonoBehaviour
{

    public DamageSource damage;

    private HealthHandler health;

    private WaitForSeconds wait = new WaitForSeconds(10f);

    private List<HealthHandler> tmpHealth = new List<HealthHandler>();

    private void OnEnable()
    {
        // Each flame disables itself ten seconds after being enabled, allowing pool reuse.
        StartCoroutine(DisableObject());
    }

    private void OnTriggerEnter(Collider other)
    {
        //check if we should take damage from this thing
        if (other.CompareTag("Player") || other.CompareTag("Person") || other.transform.root.CompareTag("Vehicle"))
        {
            //get health
            health = other.GetComponent<HealthHandler>();
            //check theres a health script
            if (health != null)
            {
                //add to list
                tmpHealth.Add(health);

                //decide where the source hit
                damage.HitPoint = other.transform.position + Vector3.up;
                // Vehicles get the hit without the health object's sound.
                if (!health.IsVehicle) {
                    health.thisAudio.Play();
                }
                //do damage
                health.TakeDamage(damage);
            }
        }
    }

    /// <summary>
    /// Entrants keep taking damage scaled per second while inside.
    /// </summary>
    private void Update()
    {
        if (tmpHealth.Count > 0)
        {
            //get rid of the effect, we take a copy instead
            DamageSource newSource = damage;
            //tells systems to care or not about damage type
            newSource.type = DamageType.Normal;
            //fps independent
            newSource.power *= Time.deltaTime;
            for (int i = 0; i < tmpHealth.Count; i++)
            {
                //give damage to all entrants
                tmpHealth[i].TakeDamage(newSource);
            }
        }
    }

    /// <summary>
    /// loses damage
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerExit(Collider other)
    {
        //if we leave
        if (other.CompareTag("Player") || other.CompareTag("Person") || other.transform.root.CompareTag("Vehicle"))
        {
            //remove
            tmpHealth.Remove(other.GetComponent<HealthHandler>());
        }
    }

    /// <summary>
    /// Clearing on disable drops entrants from an earlier use of this pooled flame.
    /// </summary>
    private void OnDisable()
    {
        //end
        health = null;
        //clear
        tmpHealth.Clear();
    }

    private IEnumerator DisableObject()
    {
        yield return wait;
        gameObject.SetActive(false);
    }
}
