/*
 * Records the car's starting pose in Start; ResetPos moves the car back to that pose.
 */
using UnityEngine;


public class ResetCar : MonoBehaviour {

    Vector3 StartPos;
    Vector3 StartRot;
    public GameObject car;

	void Start () {
        StartPos = car.transform.position;
        StartRot = car.transform.eulerAngles;
    }
	
	
	public void ResetPos () {
        car.transform.position = StartPos;
        car.transform.eulerAngles = StartRot;
        // Zeroing both velocities stops the Rigidbody from keeping its old momentum after the
        // move.
        car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        car.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    }

}
