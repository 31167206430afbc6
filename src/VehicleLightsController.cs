/*
 * Shows and hides vehicle light models by scaling child objects to one or zero, not by activating
 * them. Start looks up the children by their bracketed names and turns every light off except the
 * extra one. Turn signals and emergency lights blink through InvokeRepeating on named methods,
 * each call flipping isOn. Front, brake and rear changes skip a missing child. The right, left,
 * all and emergency changes expect their children to exist.
 */
using UnityEngine;

public class VehicleLightsController : MonoBehaviour {

    private GameObject lightModelFront;
    private GameObject lightModelRight;
    private GameObject lightModelLeft;
    private GameObject lightModelRear;
    private GameObject lightModelAll;
    private GameObject lightModelBrake;
    public bool isTrafficCar = false;

    /// <summary>
    /// One phase flag shared by the right, left and emergency blink routines.
    /// </summary>
    private bool isOn;

    // Use this for initialization
    void Start() {

        // Transform.Find with a plain name looks only at direct children.
        Transform tMP = transform.Find("[LIGHT_FRONT]");
        if (tMP) {
            lightModelFront = tMP.gameObject;
        }

        Transform tMP4 = transform.Find("[LIGHT_REAR]");
        if (tMP4) {
            lightModelRear = tMP4.gameObject;
        }

        Transform tMP1 = transform.Find("[LIGHT_BLINK_RIGHT]");
        if (tMP1) {
            lightModelRight = tMP1.gameObject;
        }

        Transform tMP2 = transform.Find("[LIGHT_BLINK_LEFT]");
        if (tMP2) {
            lightModelLeft = tMP2.gameObject;
        }

        Transform tMP3 = transform.Find("[LIGHT_EXTRA]");
        if (tMP3) {
            lightModelAll = tMP3.gameObject;
        }

        Transform tMP5 = transform.Find("[LIGHT_BRAKE]");
        if (tMP5) {
            lightModelBrake = tMP5.gameObject;
        }


        if (lightModelFront) {
            ChangeFrontLights(false);
        }
        if (lightModelAll) {
            ChangeLightAll(true);
        }
        if (lightModelRight) {
            ChangeRightLight(false);
        }
        if (lightModelLeft) {
            ChangeLeftLight(false);
        }

        if (lightModelBrake) {
            ChangeBrakeLights(false);
        }

        if (lightModelRear) {
            ChangeRearLights(false);
        }
    }
    public void ChangeFrontLights(bool value) {
        if (lightModelFront == null) {
            return;
        }
        if (value) {
            lightModelFront.transform.localScale = new Vector3(1, 1, 1);
        } else {
            lightModelFront.transform.localScale = Vector3.zero;
        }


    }
    public void ChangeRightLight(bool value) {

        if (value) {
            // Invoked immediately and then every 0.5 s, until ChangeRightLight(false) cancels it.
            InvokeRepeating("BlinkRightLights", 0f, 0.5f);
        } else {
            CancelInvoke("BlinkRightLights");
            // With isOn reset, the first blink flips it to true and hides the light, so the light
            // first appears after 0.5 s.
            isOn = false;
            lightModelRight.transform.localScale = Vector3.zero;

        }

    }
    public void ChangeLeftLight(bool value) {

        if (value) {
            InvokeRepeating("BlinkLeftLights", 0f, 0.5f);
        } else if (!value) {
            CancelInvoke("BlinkLeftLights");
            isOn = false;
            lightModelLeft.transform.localScale = Vector3.zero;
        }
    }
    public void ChangeLightAll(bool value) {
        if (value) {
            lightModelAll.transform.localScale = new Vector3(1, 1, 1);
        } else {
            lightModelAll.transform.localScale = Vector3.zero;

        }

    }

    public void ChangeEmergencyLights(bool value) {

        if (value) {
            // Both side lights blink together every 0.2 s. The first call flips isOn to true,
            // which shows them at once.
            InvokeRepeating("BlinkEmergencyLights", 0f, 0.2f);
        } else if (!value) {
            CancelInvoke("BlinkEmergencyLights");
            isOn = false;
            lightModelLeft.transform.localScale = Vector3.zero;
            lightModelRight.transform.localScale = Vector3.zero;
        }
    }


    public void BlinkRightLights() {

        isOn = !isOn;
        if (isOn) {
            lightModelRight.transform.localScale = Vector3.zero;
        } else {
            lightModelRight.transform.localScale = new Vector3(1, 1, 1);
        }

    }

    public void BlinkLeftLights() {

        isOn = !isOn;
        if (isOn) {
            lightModelLeft.transform.localScale = Vector3.zero;
        } else {
            lightModelLeft.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void BlinkEmergencyLights() {

        isOn = !isOn;
        if (isOn) {
            lightModelLeft.transform.localScale = new Vector3(1, 1, 1);
            lightModelRight.transform.localScale = new Vector3(1, 1, 1);
        } else {
            lightModelLeft.transform.localScale = Vector3.zero;
            lightModelRight.transform.localScale = Vector3.zero;
        }
    }

    public void ChangeBrakeLights(bool value) {
        if (lightModelBrake) {
            if (value) {
                lightModelBrake.transform.localScale = new Vector3(1, 1, 1);
            } else {
                lightModelBrake.transform.localScale = Vector3.zero;
            }
        }
    }

    public void ChangeRearLights(bool value) {

        if (lightModelRear) {

            if (value) {
                lightModelRear.transform.localScale = new Vector3(1, 1, 1);
            } else {
                lightModelRear.transform.localScale = Vector3.zero;
            }
        }

    }

}
