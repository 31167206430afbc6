/*
 * While autoPilotOn is set and an aircraft exists, each frame steers the aircraft toward the
 * target speed, heading and altitude. It does this by nudging the rigid body's velocity and by
 * writing the transform's rotation and position directly, and it also sends throttle, aileron and
 * elevator inputs through TGAircraftFacade. The targets come from the update methods, which the
 * facade's setAuto methods call. Start needs TGAircraftFacade.aircraftRigidBody to be assigned
 * already.
 */
using UnityEngine;

public class TGAutoPilot : MonoBehaviour {
    public bool autoPilotOn;
    public float autoSpeed;
    public float autoHeading;
    private float autoVerticalSpeed;
    public float autoAltitude;

    public Vector3 autoInput = Vector3.zero;
    private float newSpeed;

    void Start()
    {
        // Gives the rigid body a velocity of 1 along world z at start.
        TGAircraftFacade.aircraftRigidBody.velocity = new Vector3(0, 0, 1);
    }

    // Update is called once per frame
    void Update() {
        if (!autoPilotOn || TGAircraft.aircraft == null)
        {
            return;
        }

        // Above the target speed, the throttle goes to 0 and the aircraft loses 0.01 along its
        // forward axis each frame; otherwise it gets full throttle and gains 0.01.
        if (TGAircraft.aircraft.IAS> autoSpeed) {
            newSpeed = -0.01f;
            TGAircraftFacade.changeThrottle(0);
        }
        else {
            newSpeed = +0.01f;
            TGAircraftFacade.changeThrottle(1);
        }

        // A dead band of 1 stops speed changes near the target. Example: IAS 250.5 against a
        // target of 250 adds nothing, though the throttle was still set above.
        newSpeed = Mathf.Abs(TGAircraft.aircraft.IAS - autoSpeed) <= 1f ? 0 : newSpeed;
        TGAircraftFacade.aircraftRigidBody.velocity += (TGAircraftFacade.aircraftTransform.forward * newSpeed) ;

        // -------------- ROTAÇÃO ---------------

        float valueRoll = 1;
        float xt = 0;
        float topbot = 0;

        // xt is the turn toward increasing yaw and topbot the turn the other way; together they
        // always make 360. Example: yaw 350 and target 10 give topbot 340 and xt 20, so the
        // shorter turn is taken toward increasing yaw.
        if (autoHeading > TGAircraft.aircraftTransform.eulerAngles.y) {
            xt = autoHeading - TGAircraft.aircraftTransform.eulerAngles.y;
            topbot = 360 - xt;
        }
        else {
            topbot = TGAircraft.aircraftTransform.eulerAngles.y - autoHeading;
            xt = 360 - topbot;
        }

        Vector3 newEuler = TGAircraft.aircraftTransform.eulerAngles;

        float speedRoll = 0.1f;
        // valDif is not wrapped, so 350 against 10 gives 340. The bank is capped at 30 degrees,
        // and the aileron input is the bank divided by 60, at most 0.5.
        float valDif = Mathf.Abs(newEuler.y - autoHeading);
        float maxRollNow = (valDif >= 30) ? 30 : valDif ;
        float valueInputNow = maxRollNow / 60f;
        
        // Converts roll from 0..360 to -180..180 so it can be compared with plus or minus
        // maxRollNow.
        newEuler.z = newEuler.z > 180 ? newEuler.z - 360 : newEuler.z;
        valueInputNow = (valueInputNow) > 1 ? 1 : valueInputNow;
        if (xt < topbot) {
            TGAircraftFacade.setAileronInput(valueInputNow);
            // Roll moves 0.1 degree per frame toward -maxRollNow and stops once it is within 0.2
            // of it.
            newEuler.z = (Mathf.Abs(newEuler.z + maxRollNow) < 2 * speedRoll) ? newEuler.z : ((newEuler.z < -maxRollNow) ? newEuler.z + speedRoll : newEuler.z - speedRoll);
            valueRoll = speedRoll;
        }
        else {
            TGAircraftFacade.setAileronInput(-valueInputNow);
            newEuler.z = (Mathf.Abs(newEuler.z - maxRollNow) < 2 * speedRoll) ? newEuler.z : ((newEuler.z < maxRollNow) ? newEuler.z + speedRoll : newEuler.z - speedRoll);
            valueRoll = -speedRoll ;
        }

        // positive value yaw anti-clockwise
        newEuler.y = (Mathf.Abs(valDif) < 1f) ? newEuler.y : newEuler.y + valueRoll;

        // --------------- PITCH -----------------
        
        float valueDescidaSuba = 0.1f;
        // The pitch input is the altitude error divided by 100, capped at 1. Example: 50 below the
        // target gives 0.5.
        float difPitch = Mathf.Abs(TGAircraftFacade.altimeterAltitude - autoAltitude);
        float inputPitch = difPitch / 100;
        
        inputPitch = inputPitch > 1 ? 1 : inputPitch;

        // educar valores
        newEuler.x = newEuler.x > 180 ? newEuler.x - 360 : newEuler.x;

        // Vertical movement per frame. Example: autoVerticalSpeed 1000 gives (2.5 + 5) = 7.5 units
        // per second, scaled by deltaTime.
        float verticalSpeedK = (2.5f + autoVerticalSpeed/200) * Time.deltaTime;

        if (TGAircraftFacade.altimeterAltitude < autoAltitude)
        {
            valueDescidaSuba = verticalSpeedK;
        }
        else
        {
            inputPitch = -inputPitch; //porque tem que diminuir elevator
            valueDescidaSuba = -verticalSpeedK;
        }
        // Trim is zeroed first because setElevatorInput adds it, so the elevator then receives
        // exactly inputPitch.
        TGAircraftFacade.setTrim(0);
        TGAircraftFacade.setElevatorInput(inputPitch);

        // The target pitch is -15 degrees times the input. A negative rotation about x raises the
        // nose, so climbing gives nose-up.
        float valueNewEuler = inputPitch * -15;

        float speedPart = 0.008f;
        // Pitch moves 0.008 degree per frame toward the target and snaps to it once within 0.016.
        newEuler.x = (newEuler.x < valueNewEuler) ? newEuler.x + speedPart : newEuler.x - speedPart ;
        newEuler.x = (Mathf.Abs(newEuler.x - valueNewEuler) < speedPart * 2) ? valueNewEuler : newEuler.x;

        // Within 1 unit of the target altitude, y is set exactly; otherwise Translate moves the
        // aircraft along its own up axis by the climb or descent step.
        if (difPitch <= 1)
            TGAircraft.aircraftTransform.position = new Vector3(TGAircraft.aircraftTransform.position.x, autoAltitude, TGAircraft.aircraftTransform.position.z);
        else 
            TGAircraft.aircraftTransform.Translate(0,valueDescidaSuba,0);

        TGAircraft.aircraftTransform.eulerAngles = newEuler;
    }

    /// <summary>
    /// Sets all four targets at once, unlike the single-value setters below.
    /// </summary>
    public void updateAircraftPilot(float speed, float altitude, float heading, float verticalSpeed)
    {
        autoSpeed = speed;
        autoHeading = heading;
        autoVerticalSpeed = verticalSpeed;
        autoAltitude = altitude;
    }

    public void updateAutoSpeed(float value)
    {
        autoSpeed = value;
    }

    public void updateAutoAltitude(float value)
    {
        autoAltitude = value;
    }

    public void updateAutoHeading(float value)
    {
        autoHeading = value;
    }

    public void updateAutoVerticalSpeed(float value)
    {
        autoVerticalSpeed = value;
    }
}
