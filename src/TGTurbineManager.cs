/*
 * Spins a propeller or rotor, easing its power toward the throttle and swapping between a blade
 * model and disc models above a power threshold. FixedUpdate reads the throttle and the engine
 * multiplier on every step but recomputes power and rotation only on every tenth step; the last
 * rotation is applied on every step. In scenes whose name contains "menus" the target power is
 * fixed at full. createSounds adds the starter and turning-off audio sources that the getters
 * return.
 */
using UnityEngine;

public class TGTurbineManager : MonoBehaviour
{
    private Vector3 rotation;
    public Vector3 axis = new Vector3(0f, 0f, 1f);
    public bool isOn = true;
    public float power = 1000f;

    [HideInInspector] public Vector3 axisRotating = Vector3.zero;
    private float speedPower = 0.1f;
    private float powerToFade = 0.15f;

    public AudioSource turningOff;
    public AudioSource starter;
    public float percentPower;
    public float percentPowerNext;
    public int idTurbine;
    int ctd = 0;
    public Transform helice;
    public Transform plane;
    public Transform planeCockpit;
    Vector3 firstScaleHelice;
    Vector3 firstScalePlaneCockpit;
    Vector3 rotationPlane;
    bool planeLeft;
    float planeRotation;
    float planeRotationHastoBe;
    bool fakeMovement;

    void Start()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.ToLower().IndexOf("menus") >= 0)
        {
            fakeMovement = true;
        }

        rotation = new Vector3(0f, 0f, 0f);
        rotationPlane = new Vector3(0f, 0f, 0f);

        if (helice != null)
        {
            firstScaleHelice = helice.transform.localScale;
        }

        if (plane != null)
        {
            // The disc is reparented to this object's parent so it does not take on this
            // transform's spin; it is rotated separately in FixedUpdate.
            plane.parent = transform.parent;
            // planeCockpit is read whenever plane is set, so the two must be assigned together.
            firstScalePlaneCockpit = planeCockpit.transform.localScale;
        }

        // Helicopters get a higher idle floor and fade threshold, 0.3 and 0.3, against 0.1 and
        // 0.15 for other aircraft.
        speedPower = TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Helicopter ? 0.3f : 0.1f;
        powerToFade = TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Helicopter ? 0.3f : 0.15f;
    }

    public void createSounds()
    {
        // Every call adds two new sources and points the fields at them; both use linear rolloff
        // from 1 to 1000 units, no doppler and full 3D blend.
        turningOff = gameObject.AddComponent<AudioSource>();
        turningOff.playOnAwake = false;
        turningOff.loop = false;
        turningOff.rolloffMode = AudioRolloffMode.Linear;
        turningOff.maxDistance = 1000;
        turningOff.minDistance = 1;
        turningOff.dopplerLevel = 0;
        turningOff.spread = 0;
        turningOff.spatialBlend = 1f;

        starter = gameObject.AddComponent<AudioSource>();
        starter.playOnAwake = false;
        starter.loop = false;
        starter.rolloffMode = AudioRolloffMode.Linear;
        starter.maxDistance = 1000;
        starter.minDistance = 1;
        starter.dopplerLevel = 0;
        starter.spread = 0;
        starter.spatialBlend = 1f;
    }

    public AudioSource getStarter()
    {
        return starter;
    }

    public AudioSource getTurningOff()
    {
        return turningOff;
    }

    void FixedUpdate()
    {
        if (TGAircraft.aircraft == null) return;

        ctd++;
        float thr = TGAircraftFacade.getThrottle();
        // With the turbine off, the target power and the idle floor both drop to zero.
        percentPowerNext = (isOn ? thr : 0f);
        var _speedPower = (isOn ? speedPower : 0f);

        percentPowerNext = fakeMovement ? 1 : TGAircraft.aircraft.engineManager.engineOnMultiplier * percentPowerNext;

        // ctd counts physics steps, so this block runs on steps 10, 20, 30 and so on.
        if (ctd % 10 == 0)
        {
            percentPowerNext = percentPowerNext > 1f ? 1f : percentPowerNext;

            float _power = 30f;
            // Step size is 0.2 × deltaTime, or 0.02 × deltaTime when off and below 0.1, but a
            // fixed 0.05 when the engine multiplier is zero; e.g. deltaTime 0.02 gives 0.004.
            float timePower = ((!isOn && percentPower < 0.1f) ? 0.02f : 0.2f) * Time.deltaTime;
            timePower = TGAircraft.aircraft.engineManager.engineOnMultiplier == 0 ? 0.05f : timePower;
            percentPower += percentPower < percentPowerNext ? timePower : -timePower;

            // Snaps to the target once within two steps, so power settles instead of stepping back
            // and forth around it.
            percentPower = Mathf.Abs(percentPower - percentPowerNext) < (timePower * 2f) ? percentPowerNext : percentPower;
            // Power never falls below the idle floor while the turbine is on.
            percentPower = percentPower <= _speedPower ? _speedPower : percentPower;

            // Example: power 0.5 and throttle 0.5 give 30 × 0.5 + 10 × 0.5 = 20 degrees per step,
            // then masked by axis.
            rotation.x = _power * percentPower + 10 * thr;
            rotation.y = _power * percentPower + 10 * thr;
            rotation.z = _power * percentPower + 10 * thr;

            rotation.x = rotation.x * axis.x;
            rotation.y = rotation.y * axis.y;
            rotation.z = rotation.z * axis.z;

            rotationPlane = rotation;

            // Dividing by the same 30 gives a normalized spin, e.g. 20 becomes about 0.67.
            axisRotating.x = rotation.x / _power;
            axisRotating.y = rotation.y / _power;
            axisRotating.z = rotation.z / _power;
        }

        if (helice != null && plane != null)
        {
            transform.Rotate(rotation); 

            // Above the threshold the blade model is scaled to zero and the cockpit disc is
            // restored to its start scale.
            if (percentPower > powerToFade)
            {
                helice.transform.localScale = Vector3.zero;
                if (TGAircraftFacade.isCockpitCamera)
                {
                    plane.transform.localScale = Vector3.zero;
                    planeCockpit.transform.localScale = firstScalePlaneCockpit;
                }
                else
                {
                    plane.transform.localScale = Vector3.zero;
                    planeCockpit.transform.localScale = firstScalePlaneCockpit;
                }

                // planeLeft is set false just before it is read, so the target tilt is always
                // -0.3.
                planeLeft = false;

                plane.Rotate(axis / 10);

                planeRotationHastoBe = planeLeft ? 0.3f : -0.3f;
                // Tilt moves 0.01 per step toward the target and snaps to it once within 0.02.
                planeRotation += planeRotation < planeRotationHastoBe ? 0.01f : -0.01f;
                planeRotation = Mathf.Abs(planeRotation - planeRotationHastoBe) < 0.02f ? planeRotationHastoBe : planeRotation;

                rotationPlane.x = axis.x * planeRotation;
                rotationPlane.y = axis.y * planeRotation;
                rotationPlane.z = axis.z * planeRotation;

                plane.Rotate(rotationPlane);
                planeCockpit.Rotate(rotationPlane);
                // Added to the earlier Rotate, the object turns three times the rotation per step
                // above the threshold.
                transform.Rotate(rotation * 2);
            } else {
                // Below the threshold the blades return to their start scale and both discs are
                // hidden.
                helice.transform.localScale = firstScaleHelice;
                plane.transform.localScale = Vector3.zero;
                planeCockpit.transform.localScale = Vector3.zero;
            }
        } else
        {
            // With no blade or disc models, the object spins on every aircraft type except
            // Fighter.
            if (TGAircraft.aircraft.aircraftInfo.aircraftType != TGAircraftBuilder.AircraftPadrao.Fighter)
                transform.Rotate(rotation);
        }
    }
}
