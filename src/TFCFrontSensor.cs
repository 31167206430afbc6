/*
 * Front trigger of a TrafficSystemCar that keeps parent.carCollisions up to date. On entry of a
 * vehicle, player or person it adds a record, and on exit it removes the matching records; both
 * then ask the parent to re-evaluate stopping through CheckStop. The collider is enabled 0.5 s
 * after start.
 */
using System.Collections;
using UnityEngine;

public class TFCFrontSensor : MonoBehaviour
{

    public TrafficSystemCar parent;

    void Start()
    {
        StartCoroutine(EnableCollider());
    }

    /// <summary>
    /// The sensor's capsule collider only starts detecting half a second after Start.
    /// </summary>
    IEnumerator EnableCollider()
    {
        yield return new WaitForSeconds(0.5f);
        GetComponent<CapsuleCollider>().enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (parent != null && parent.inicializado)
        {
            Transform detectedObj = null;

            if (other.CompareTag("Vehicle"))
            {
                detectedObj = other.transform;
            }
            else if (other.CompareTag("Player"))
            {
                detectedObj = other.transform;
            }
            else if (other.CompareTag("Person"))
            {
                detectedObj = other.transform;
            }
            else
            {
                return;
            }
            if (!other.CompareTag("LaneChange"))
            {
                TrafficSystemCar script = detectedObj.GetComponent<TrafficSystemCar>();
                if (script != null)
                {
                    // Vector3.Angle returns 0–180 degrees; another car is recorded only if the
                    // parent's waypoint speed exceeds 50 or the two headings differ by less than
                    // 90°, so on slower roads an oncoming car at 180° is ignored.
                    float dotF = Vector3.Angle(parent.transform.forward, script.transform.forward);

                    if (parent.inicializado)
                    {
                        if (parent.targetWaypoint.speed > 50 || dotF < 90)
                        {
                            bool otherIsResponsible = true;
                            // When the other car already holds a record marked responsible for
                            // this car, this car records itself as not responsible.
                            for (int i = 0; i < script.carCollisions.Count; i++)
                            {
                                if (script.carCollisions[i].otherCar == parent && script.carCollisions[i].responsible)
                                {
                                    otherIsResponsible = false;
                                    break;
                                }
                            }

                            // The record names the other car and marks it responsible unless that
                            // car already holds a responsible record against this one.
                            CarCollision tempCollision = new CarCollision(script.transform.name, otherIsResponsible, script);
                            parent.carCollisions.Add(tempCollision);
                        }
                    }
                }
                else
                {
                    // Players, persons and vehicles without a TrafficSystemCar are always recorded
                    // as responsible, with no car reference.
                    parent.carCollisions.Add(new CarCollision(detectedObj.name, true, null));
                }
                parent.CheckStop();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (parent != null && parent.inicializado)
        {
            Transform detectedObj = null;

            if (other.CompareTag("Vehicle"))
            {
                detectedObj = other.transform;
            }
            else if (other.CompareTag("Player"))
            {
                detectedObj = other.transform;
            }
            else if (other.CompareTag("Person"))
            {
                detectedObj = other.transform;
            }
            else
            {
                return;
            }
            if (!other.CompareTag("LaneChange"))
            {
                int script;
                TrafficSystemCar tempScript = detectedObj.GetComponent<TrafficSystemCar>();
                if (tempScript != null)
                {
                    script = Animator.StringToHash(tempScript.name);
                }
                else
                {
                    script = Animator.StringToHash(detectedObj.name);
                }

                // Removes every record whose otherName equals the hash of the leaving object's
                // name; i-- rechecks the element that shifted into the removed slot.
                for (int i = 0; i < parent.carCollisions.Count; i++)
                {
                    if (parent.carCollisions[i].otherName == script)
                    {
                        parent.carCollisions.RemoveAt(i);
                        i--;
                    }
                }
                parent.CheckStop();
            }
        }

    }
}
