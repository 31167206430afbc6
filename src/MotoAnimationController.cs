/*
 * Poses the motorbike by setting the time of the paused MotoAnimation clip from the vehicle's
 * steer input.
 */
using UnityEngine;
using System.Collections;

public class MotoAnimationController : MonoBehaviour 
{
	EVP.VehicleController vehicleController;

	private Animation thisAnim;
	private AnimationState animState;
	private float auxinput = 0.5f;

	public void Start()
	{
		vehicleController = GetComponent<EVP.VehicleController> ();
		thisAnim = GetComponent<Animation> ();
		animState = thisAnim ["MotoAnimation"];	// we need an animation object named MotoAnimation
		thisAnim.Play ();
		animState.speed = 0;
	}
	
	private void FixedUpdate()
	{
		// A new coroutine starts every physics step, and each one sets the clip time after the
		// frame ends.
		StartCoroutine (WaitForanimate ());
	}

	IEnumerator WaitForanimate() 
	{
		yield return new WaitForEndOfFrame(); 
		// Steer from -1 to 1 maps to clip time 0 to 2, so centered steering is time 1.
		auxinput = vehicleController.steerInput + 1;
		animState.time = auxinput;
	}
}
