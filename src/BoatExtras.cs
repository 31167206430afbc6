/*
 * While the player is aboard, adds boat handling on top of the EVP vehicle controller: a timed
 * upward impulse and spin damping above speed 15, rudder, steering wheel and rotor animation from
 * steer input and speed, and a reset to height 212 whenever the boat sinks below 208.
 */
using UnityEngine;

public class BoatExtras : MonoBehaviour
{
    Rigidbody MyBody;

    EVP.VehicleController vehicleController;

    public Transform ForcePosition;
    public Transform SteeringWheel;
    public float SteerWheelMultiplier = 3;

    public bool HasRudder;
    public Transform BackRudder;


    public bool HasRotor;
    public Transform Rotor;

    VehicleFindScript vehiclefindScript;
    float ImpulseCounter;
    const float ImpulseMaxTime = 2f;

    // Use this for initialization
    void Start()
    {
        MyBody = GetComponent<Rigidbody>();
        vehicleController = GetComponent<EVP.VehicleController>();
        vehiclefindScript = GetComponent<VehicleFindScript>();
    }

    // Update is called once per frame
    void Update()
    {

        if (vehiclefindScript.PlayerInsideThisVehicle)
        {
            if (vehicleController.speed > 15)
            {
                ImpulseCounter += Time.deltaTime;
                if (ImpulseCounter > ImpulseMaxTime)
                {
                    // The impulse scales with the speed fraction: speed 30 with maxSpeedForward 60
                    // gives 7500 along the boat's up axis, applied at ForcePosition.
                    MyBody.AddForceAtPosition(transform.up * 15000 * (vehicleController.speed / vehicleController.maxSpeedForward), ForcePosition.position, ForceMode.Impulse);
                    ImpulseCounter = 0;
                }

                //Boat Dive
                if (Mathf.DeltaAngle(0f, transform.eulerAngles.x) < -15)
                {
                    // DeltaAngle maps eulerAngles.x into -180..180, so 340 becomes -20 and
                    // triggers this, which divides angular velocity by 15 on every frame the
                    // condition holds.
                    MyBody.angularVelocity /= 15f;
                }
            }
            // The rudder turns opposite to steering by half the steer angle: full input with
            // maxSteerAngle 30 sets local y to -15.
            if (HasRudder)
                BackRudder.localEulerAngles = new Vector3(BackRudder.localEulerAngles.x, -(vehicleController.steerInput * vehicleController.maxSteerAngle) / 2, BackRudder.localEulerAngles.z);

            SteeringWheel.localEulerAngles = new Vector3(SteeringWheel.localEulerAngles.x, SteeringWheel.localEulerAngles.y, vehicleController.steerInput * vehicleController.maxSteerAngle * SteerWheelMultiplier);

            if (HasRotor)
            {
                Rotor.Rotate(0, 0, vehicleController.speed * Time.deltaTime * 100, Space.Self);
            }

            //Adjust boat so he never goes too low
            if (transform.position.y < 208)
            {
                transform.position = new Vector3(transform.position.x, 212, transform.position.z);
                transform.localEulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
                MyBody.angularVelocity = Vector3.zero;
            }

        }
    }
}
