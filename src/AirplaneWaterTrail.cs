/*
 * Spawns water-spray effects under an aircraft while its trigger overlaps a collider tagged
 * "Water", and hides them when it leaves. The trigger box is switched on one second after Start,
 * so no overlap is reported before then. The first entry instantiates one trail, or two when
 * DoubleTrail is set, as children of this object and records their local positions. Later entries
 * only reactivate those trails. While enabled, LateUpdate pins each trail to its recorded local x
 * and z and to a world height one unit below the water surface.
 */
using System.Collections;
using UnityEngine;

public class AirplaneWaterTrail : MonoBehaviour {

    GameObject[] trail;
    Vector3[] Startpos = new Vector3[2];
    bool IsEnabled;
    float Height;
    public Vector2 Offset;
    public bool DoubleTrail;
    public BoxCollider box;
    public bool Helicopter;

    private void Start()
    {
        // One slot by default, replaced by two slots when DoubleTrail is set; index 1 is only
        // touched when DoubleTrail is true.
        trail = new GameObject[1];

        if (DoubleTrail) {
            trail = new GameObject[2];
        }

        StartCoroutine(DelayEnableBoxCollider());
    }

    IEnumerator DelayEnableBoxCollider()
    {
        yield return new WaitForSeconds(1f);
        box.enabled = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Water")) {
            // Example: a water object at y = 0 gives Height -1, and that value is reused every
            // LateUpdate until the next entry.
            Height = other.transform.position.y - 1f;

            if (trail[0] == null) {
                if (Helicopter) {
                    trail[0] = Instantiate(GTA2GameManager.instance.effectsM.HelicopterWaterEffect, new Vector3(transform.position.x + Offset.x, Height, transform.position.z), transform.rotation,transform);
                } else {
                    trail[0] = Instantiate(GTA2GameManager.instance.effectsM.AirplaneWaterEffect, new Vector3(transform.position.x + Offset.x, Height, transform.position.z), transform.rotation,transform);
                }

                Startpos[0] = trail[0].transform.localPosition;

                // The second trail always uses the airplane effect and takes Offset.y as its
                // sideways x shift, while the first trail uses Offset.x.
                if (DoubleTrail) {
                    trail[1] = Instantiate(GTA2GameManager.instance.effectsM.AirplaneWaterEffect, new Vector3(transform.position.x + Offset.y, Height, transform.position.z), transform.rotation,transform);
                    Startpos[1] = trail[1].transform.localPosition;
                }
            }
            //ElseEnable
            else {
                trail[0].SetActive(true);
                if (DoubleTrail) {
                    trail[1].SetActive(true);
                }
            }
            IsEnabled = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Water")) {
            IsEnabled = false;
            trail[0].SetActive(false);
            if (DoubleTrail) {
                trail[1].SetActive(false);
            }
        }
    }

    void LateUpdate()
    {
        if (IsEnabled) {
            // Resetting the local position first keeps the trail under its recorded spot on the
            // aircraft; world y is then overwritten so climbing or tilting does not lift it off
            // the water level.
            trail[0].transform.localPosition = new Vector3(Startpos[0].x, 0, Startpos[0].z);
            trail[0].transform.position = new Vector3(trail[0].transform.position.x, Height, trail[0].transform.position.z);

            if (DoubleTrail) {
                trail[1].transform.localPosition = new Vector3(Startpos[1].x, 0, Startpos[1].z);
                trail[1].transform.position = new Vector3(trail[1].transform.position.x, Height, trail[1].transform.position.z);
            }
        }
    }
}
