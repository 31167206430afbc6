using UnityEngine;
using System.Collections;

/// <summary>
/// Detects if a car is comming very fast at the position of this object and enacts the Action if any
/// </summary>
public class VehicleProximityDetector : MonoBehaviour {
	public Transform root;
	private SmoothRotation smoothRot;
	// Components avalialble in the root
	private AnimationActionsController actions; // for the player
	private PedestrianActionsController pedestrianActions; // NPC's
	private AIStateMachine aiStates;

	private Rigidbody car;

    private WaitForSeconds wait6 = new WaitForSeconds(6f);
    private WaitForSeconds wait3 = new WaitForSeconds(3f);

	/// <summary>
	/// Start caches the root components; root defaults to the parent, so this detector should sit
	/// on a child trigger of the character.
	/// </summary>
	void Start () {
		if (root == null)
			root = transform.parent;
		smoothRot = root.GetComponent<SmoothRotation>();
		actions = root.GetComponent<AnimationActionsController>();
		aiStates = root.GetComponent<AIStateMachine>();
		pedestrianActions = root.GetComponent<PedestrianActionsController> ();
	}

	void Update () {

	}

	void OnTriggerEnter (Collider other) {
		// State 2 is treated as dead here and in the stumble code, so a dead character never
		// reacts to cars.
		if(aiStates.currentState == 2 || !other.CompareTag("Vehicle")) // ignore is dead
			return;
		// the other object is a vehicle
		car = other.transform.root.GetComponent<Rigidbody>();

		// A negative dot product means the car's velocity points against the offset from this root
		// to the car, so the car is closing in on the character.
		if(Vector3.Dot(other.bounds.center - root.position, car.velocity) < 0){ // is comming in my direction

			// sqrMagnitude above 1 means a speed above 1 unit per second, with no square root
			// needed.
			if( car.velocity.sqrMagnitude > 1f) { // is moving fast
				smoothRot.RotateTowards(car.transform.position, 0.2f);
				if(actions != null){ // execute actions if robot
                	if (aiStates.currentState == 1 || aiStates.currentState == 5)
                    {
						// play a stumble back animation
						actions.StartAction(AnimationActionsController.Actions.StumbleBackwards, OnStumbleEnded); // only call the event of is a player
                        // State 4 is set right after the player stumble starts; OnStumbleEnded,
                        // passed as the callback, later moves it back to 1.
                        aiStates.ChangeState(4);
                        return;
                    }
				}
				// Only reached when the player branch did not return, so a pedestrian stumble ends
				// on a timer instead of an animation callback.
				if(pedestrianActions != null){ // execute actions if npc
					aiStates.ChangeState(4);
					pedestrianActions.StartAction(PedestrianActionsController.PedestrianActions.StumbleBackwards);
					StartCoroutine(EndStumble());
                }
			}
		}

	}
    /// <summary>
    /// Stumble recovery for pedestrians: after 6 seconds the state is restored, and 3 seconds later
    /// the last pooled animation resumes unless the pedestrian is dead.
    /// </summary>
    private IEnumerator EndStumble()
    {
        yield return wait6;
        OnStumbleEnded();

        yield return wait3; // cooldown time to return to a normal character action
		if(aiStates.currentState != 2) // is not dead
	        pedestrianActions.pedestrianPool.BeginAnimation(pedestrianActions.pedestrianPool.LastAction);

    }
	/// <summary>
	/// Called by the player animation callback or by the pedestrian coroutine; nothing is restored
	/// if the character died in the meantime.
	/// </summary>
	public void OnStumbleEnded (){
		if(aiStates.currentState != 2){ // is not dead
			if(actions != null){
				aiStates.ChangeState(1);
			} else if(pedestrianActions != null){
				// return to yelling at the player
				pedestrianActions.StartAction(PedestrianActionsController.PedestrianActions.Yelling);
				aiStates.ChangeState(0);
			}
		}
	}
}
