/*
 * Connects controls and other game scripts to the aircraft held in TGAircraft.aircraft, mostly
 * through public static fields and static methods. Awake stores the scene instance. ConfigFacade
 * must run once the aircraft exists: Init zeroes the shared flight values, then initFacade copies
 * the aircraft type, sets autopilot limits by type, copies the flap settings and notifies every
 * TGAircraftDependency. Most control methods return early when no aircraft is set and otherwise
 * pass the value to the flap, gear, controller, reverse or autopilot component. Other scripts read
 * and write the static fields, such as aircraftRigidBody, aircraftTransform and altimeterAltitude,
 * as shared flight state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TGAircraftFacade : MonoBehaviour {
    public enum Lights{
        Landing,
        SeatBelt,
        Navigation,
        Transponder,
        Strobe,
        NoSmoke
    }

    public enum Cameras{
        clear,
        cockpit,
        orbit,
        rudder,
        gear,
        cinematics,
        turbine,
        wing,
        tower
    }

    /// <summary>
    /// Set from the aircraft's info in initFacade; typeAircraft holds the same value as a
    /// serialized instance field, so it shows in the Inspector.
    /// </summary>
    public static TGAircraftBuilder.AircraftPadrao aircraftType;

    public TGAircraftBuilder.AircraftPadrao typeAircraft;

    /// <summary>
    /// initFacade sets this to 0 for Fighter and WW2 aircraft and to -0.2 for all other types; Init
    /// resets it to 0.
    /// </summary>
    public static float MAX_POWER_REVERSE = 0;
    public static float magnitudeRigidBody = 0;

    /// <summary>
    /// Holds each entry of flapManager.flaps cast to int, filled by initFacade. getFlaps returns
    /// this same array, not a copy, and it is null until ConfigFacade has run.
    /// </summary>
    private static int[] flaps;
    public static int [] getFlaps() {
		return flaps;
	}

    /// <summary>
    /// Raw lever value stored by changeThrottle; getThrottle scales it by the share of engines
    /// running, and a negative value switches reverse on.
    /// </summary>
    private static float throttle; // -0.2 | 1
    /// <summary>
    /// getThrottle divides by qtdeEngines, so it must stay above zero.
    /// </summary>
    public static int qtdeEngines = 1, qtdeEnginesTurnedOn = 1;

    // PLANE VALUES
    public static Transform aircraftTransform;
    public static float verticalSpeed; // m/s
    public static Rigidbody aircraftRigidBody;

    public static float IAS; //current speed
    public static float altimeterAltitude; //current altitude

    public static bool tiresBrake;
    public static bool clickAbleToOrbit;

    public static string missionStartingAirport = "ASDFGH"; // match mission
    public static string missionEndingAirport  = "ASDFGH"; // match mission
    /// <summary>
    /// In each pair, index 0 is the minimum and index 1 the maximum; both are written by initFacade
    /// according to the aircraft type.
    /// </summary>
    public static int[] autoPilotMinMaxAltitude;
    public static int[] autoPilotMinMaxSpeed;
    public static int[] autoPilotMinMaxVerticalSpeed;

    public static float distanceToAirport = 0; // airspot on the map
    public static float windDirection;
    public static float windSpeed;
    public static float turbulence;
    public static bool isCockpitCamera = false;
    public static bool isUsingAcelerometer;
    public static Cameras cameraSelected;

    /// <summary>
    /// Set by Awake to the last awakened facade; ConfigFacade calls through it, so it throws if no
    /// facade has awakened yet.
    /// </summary>
    private static TGAircraftFacade instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Init must run before initFacade because both reset the same statics, and the last value
    /// written is the one that stays. For example, distanceToAirport ends as float.MaxValue, not 0.
    /// Both calls need TGAircraft.aircraft to be set.
    /// </summary>
    public static void ConfigFacade()
    {
        instance.Init();
        instance.initFacade();
    }

    public void Init()
    {
        MAX_POWER_REVERSE = 0;
        magnitudeRigidBody = 0;
        throttle = 0;
        verticalSpeed = 0;
        IAS = 0;
        altimeterAltitude = 0;
        tiresBrake = false;
        clickAbleToOrbit = false;
        distanceToAirport = 0;
        isCockpitCamera = false;
        isUsingAcelerometer = false;
        // Switching reverse off here keeps the reverse state in step with the throttle, which was
        // just set to 0.
        TGAircraft.aircraft.reverseManager.setReverseStatus(false);
    }

    public void initFacade() {
        aircraftTransform = TGAircraft.aircraftTransform;

        aircraftType = TGAircraft.aircraft.aircraftInfo.aircraftType;
        typeAircraft = aircraftType;

        missionStartingAirport = "ASDFGH";
        missionEndingAirport  = "ASDFGH";

        throttle = 0;

        IAS = 0;
        altimeterAltitude = 0;

        // float.MaxValue means no distance is known yet, so any real distance measured later is
        // smaller.
        distanceToAirport = float.MaxValue;

        isCockpitCamera = false;

        aircraftType = TGAircraft.aircraft.aircraftInfo.aircraftType;
        MAX_POWER_REVERSE = (aircraftType == TGAircraftBuilder.AircraftPadrao.Fighter || aircraftType == TGAircraftBuilder.AircraftPadrao.WW2) ? 0 : -0.2f ;

        // value in a specific moment in game, change while flies

        autoPilotMinMaxAltitude = new int[2];
        autoPilotMinMaxSpeed = new int[2];
        autoPilotMinMaxVerticalSpeed = new int[2];

        autoPilotMinMaxAltitude[0] = 0;
        // Fighter and WW2 aircraft get a ceiling of 1400; every other type gets 3000. The speed
        // and vertical-speed limits below are split the same way.
        autoPilotMinMaxAltitude[1] = (aircraftType == TGAircraftBuilder.AircraftPadrao.Fighter || aircraftType == TGAircraftBuilder.AircraftPadrao.WW2 ) ? 1400 : 3000;

        autoPilotMinMaxSpeed[0] = 0;
        autoPilotMinMaxSpeed[1] = (aircraftType == TGAircraftBuilder.AircraftPadrao.Fighter || aircraftType == TGAircraftBuilder.AircraftPadrao.WW2) ? 350 : 800;

        // The vertical-speed range is symmetric: -800 to 800 for Fighter and WW2 aircraft, and
        // -2800 to 2800 for the rest.
        autoPilotMinMaxVerticalSpeed[0] = (aircraftType == TGAircraftBuilder.AircraftPadrao.Fighter || aircraftType == TGAircraftBuilder.AircraftPadrao.WW2) ? -800 : -2800;
        autoPilotMinMaxVerticalSpeed[1] = (aircraftType == TGAircraftBuilder.AircraftPadrao.Fighter || aircraftType == TGAircraftBuilder.AircraftPadrao.WW2) ? 800 : 2800;

        // -----------------

        flaps = new int[TGAircraft.aircraft.flapManager.flaps.Length];
        // The array is sized to the flap manager's list, and each value is truncated to int.
        for (int i = 0; i < flaps.Length ; ++i)
            flaps[i] = (int)TGAircraft.aircraft.flapManager.flaps[i];

        // FindObjectsOfType returns only active objects. Each dependency gets aircraftOnScene and
        // then confirmStarted, one object at a time.
        TGAircraftDependency[] listObjects = FindObjectsOfType<TGAircraftDependency>();

        for (int i = 0; i < listObjects.Length; ++i)
        {
            listObjects[i].aircraftOnScene();
            listObjects[i].confirmStarted();
        }

        // The aircraft starts each configuration with its spoilers retracted.
        setSpoiler(false);
    }

    // FLAP ACTIONS
    public static void setFlap(int value)
    {
        // With no aircraft set, the flap calls do nothing.
        if(TGAircraft.aircraft != null) TGAircraft.aircraft.flapManager.setFlap(value);
    }

    public static void nextFlap()
    {
        if(TGAircraft.aircraft != null) TGAircraft.aircraft.flapManager.nextFlap();
    }

    public static void previousFlap()
    {
        if(TGAircraft.aircraft != null) TGAircraft.aircraft.flapManager.previousFlap();
    }

    // GEAR ACTIONS
    public static bool isGearBlocked() 
    {
        // With no aircraft, or one without gear, the gear is reported as blocked so callers never
        // try to move it.
        if(TGAircraft.aircraft == null || TGAircraft.aircraft.gearManager == null) return true; // if it's null blocked.
        return TGAircraft.aircraft.gearManager.isBlocked();
    }

    public static void setGearDown() 
    {
        // Asks the gear manager to move the gear; whether it moves is up to that manager, which
        // isGearBlocked also queries.
        if(TGAircraft.aircraft != null) TGAircraft.aircraft.gearManager.tryingToSetGear();
    }

    // SPOILER ACTIONS
    public static void changeSpoiler()
    {
        // Reads the controller's current spoilersON and sets the opposite, so each call flips the
        // spoilers.
        if(TGAircraft.aircraft != null) TGAircraft.aircraft.airplaneController.setSpoilerOn(!TGAircraft.aircraft.airplaneController.spoilersON);
    }

    public static void setSpoiler(bool state)
    {
        if(TGAircraft.aircraft != null) TGAircraft.aircraft.airplaneController.setSpoilerOn(state);
    }

    // CAMERA ACTIONS
    public static void changeCamera(Cameras cameraToChange, bool PlayerChoice = false)
    {
        // Only records the selection in cameraSelected for other code to read.
        cameraSelected = cameraToChange;
    }

    // IN-GAME LIGHT ACTIONS
    public static void changeLight(Lights lightToChange, bool isOn)
    {
        if(TGAircraft.aircraft == null) return;
        // Scans every light object on the aircraft and switches the ones whose lightGroup matches.
        // Each entry must carry a TGLight, because the GetComponent result is used without a null
        // check.
        for (int i = 0; i < TGAircraft.aircraft.aircraftCreator.lstLightsVetor.Length; ++i)
        {
            TGLight tempLight = TGAircraft.aircraft.aircraftCreator.lstLightsVetor[i].GetComponent<TGLight>();
            if (tempLight.lightGroup == lightToChange)
            {
                tempLight.turnLightOnOff(isOn);
            }
        }
    }

    // LEVERS ACTIONS
    public static float getThrottle() 
    {
        // Example: a throttle of 0.8 with 2 of 4 engines running gives 0.8 * (2 / 4.0) = 0.4.
        return throttle * (qtdeEnginesTurnedOn / (float)qtdeEngines);
    }

    /// <summary>
    /// Stores the value as given. A helicopter is clamped to 0..1 and so can never enter reverse.
    /// Any other type with a negative value, such as -0.2, turns reverse on, and 0 or above turns
    /// it off. MAX_POWER_REVERSE is not applied here.
    /// </summary>
    public static void changeThrottle(float value)
    {
        if(TGAircraft.aircraft == null) return;

        throttle = value;

        if(TGAircraft.aircraft == null) return;

        if (TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Helicopter)
        {
            throttle = Mathf.Clamp(throttle, 0, 1);
        }

        // reverso
        if (throttle < 0)
        {
            TGAircraft.aircraft.reverseManager.setReverseStatus(true);
        }
        else
        {
            TGAircraft.aircraft.reverseManager.setReverseStatus(false);
        }
    }

    /// <summary>
    /// setElevatorInput adds this trim to each elevator input, so the trim shifts the stick's
    /// neutral point.
    /// </summary>
    public static void setTrim(float value) {
        if(TGAircraft.aircraft == null) return;
        TGAircraft.aircraft.airplaneController.hudElevatorTrim = value;
    }

    public static void setRudderInput (float value)
    {
        if(TGAircraft.aircraft == null) return;
        
        // The rudder trim is added before clamping. Example: an input of 0.9 with a trim of 0.3
        // gives 1.2, which is clamped to 1.
        value = TGStaticsAndTools.clamp(value + TGAircraft.aircraft.airplaneController.hudRudderAxisTrim, -1, 1);
        TGAircraft.aircraft.airplaneController.inputRudder = value;
    }

    public static void setAileronInput (float value)
    {
        if(TGAircraft.aircraft == null) return;

        // Aileron input is stored as given, with no trim and no clamp.
        TGAircraft.aircraft.airplaneController.inputAileron = value;
    }

    public static void setElevatorInput (float value)
    {
        if(TGAircraft.aircraft == null) return;

        // The elevator trim set by setTrim is added and the sum is clamped to -1..1.
        value = TGStaticsAndTools.clamp(value + TGAircraft.aircraft.airplaneController.hudElevatorTrim, -1, 1);
        TGAircraft.aircraft.airplaneController.inputElevator = value;
    }

    public static float getAileronInput ()
    {
        if(TGAircraft.aircraft == null) return 0;
        return TGAircraft.aircraft.airplaneController.inputAileron;
    }

    public static float getElevatorInput ()
    {
        if(TGAircraft.aircraft == null) return 0;
        // Of the getters, only this one also returns 0 when the controller is missing.
        if(TGAircraft.aircraft.airplaneController == null) return 0;
        return TGAircraft.aircraft.airplaneController.inputElevator;
    }

    public static float getRudderInput ()
    {
        if(TGAircraft.aircraft == null) return 0;
        return TGAircraft.aircraft.airplaneController.inputRudder;
    }

    public static float clamp(float value, float min, float max) 
    {
        // min is tested first, so clamp(5, 0, 1) returns 1, and if min is above max the result is
        // min.
        value = (value <= min) ? min : (value >= max) ? max : value ;
        return value;
    }

    // AUTOPILOT
    public static void turnAutoPilotOn(bool isOn)
    {
        if(TGAircraft.aircraft == null) return;
        
        // Only switches the autopilot; its targets come from the setAuto methods below.
        TGAircraft.aircraft.autoPilot.autoPilotOn = isOn;
    }

    public static void setAutoSpeed(float value)
    {
        if(TGAircraft.aircraft == null) return;

        TGAircraft.aircraft.autoPilot.updateAutoSpeed(value);
    }

    public static void setAutoAltitude(float value)
    {
        if(TGAircraft.aircraft == null) return;

        TGAircraft.aircraft.autoPilot.updateAutoAltitude(value);
    }

    public static void setAutoHeading(float value)
    {
        if(TGAircraft.aircraft == null) return;

        TGAircraft.aircraft.autoPilot.updateAutoHeading(value);
    }

    public static void setAutoVerticalSpeed(float value)
    {
        if(TGAircraft.aircraft == null) return;

        TGAircraft.aircraft.autoPilot.updateAutoVerticalSpeed(value);
    }

    public static void setHorizontalTilt(float value) {
        if (TGAircraft.aircraft != null) {
            if (TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.WW2) {
                value/=1.7f ;
            }
            else if(TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Fighter) {
                value/=1.2f;
            }
        }
    }

    public static void setVerticalTilt(float value) {
        if (TGAircraft.aircraft != null) {
            if (TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.WW2) {
                value/= 2.5f;
            }
            else if(TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Fighter) {
                value/= 1.5f;
            }
        }
    }

    public static void setSensivityJoystick (float value)
    {
        // The sensitivity is kept in TGInputsManager's static field, so it outlives this facade.
        TGInputsManager.sensivityJoystick = value;
    }

    public static float getSensivityJoystick ()
    {
        return TGInputsManager.sensivityJoystick;
    }

    /// <summary>
    /// Time scale is set back to 1 so the menu does not inherit a pause or slow motion. Clearing
    /// the aircraft makes every null-guarded method here do nothing until a new aircraft is set.
    /// Then the menu scene loads.
    /// </summary>
    public static void returnT0MainMenu (){
        Time.timeScale = 1;
        TGAircraft.aircraft = null;
        TGTools.LoadScene("MenuScene");
    }
   
}
