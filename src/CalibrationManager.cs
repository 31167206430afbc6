using UnityEngine;

public class CalibrationManager : MonoBehaviour
{
    private Vector3 neutralAcceleration = Vector3.zero;

    // Takes the way the device is held now as level.
    public void Calibrate()
    {
        neutralAcceleration = Input.acceleration;
    }

    // The tilt relative to the one taken by Calibrate.
    public Vector3 FixedAcceleration()
    {
        return Input.acceleration - neutralAcceleration;
    }
}
