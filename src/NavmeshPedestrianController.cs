using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

//autocomplete special components
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(ThirdPersonCharacter))]
/// <summary>
/// Class is responsible for setting the navigatemesh agent of the character, be it the player or a busy bee.
/// <para></para>
/// Target waypoints must be set, there's the option of making actions in the target
/// </summary>
public class NavmeshPedestrianController : MonoBehaviour
{
	//Delegate that is usefull for the action manager to know when the pedestrian got paused, either by walking into a car or wasted.
	public delegate void onPause(bool stopping);
	//Pace the characters walk or run.
	private float charSpeed = 0.5f; 
	
	//Target of the agent generated from wayponts
	private WaypointListItem targetWaypoint;
	
	//Cached transform, like a cuztom cache handle
	private Transform propTransform;
	
	//Action controller of the adressed agent.
	[HideInInspector]
	public AnimationActionsController actionsController;
	
	//Base height of the agent
	private float standingHeight;
	
	//Sited height of the agent
	private const float sittingHeight = 0.6f;
	
	//Right hand of the agent cached, this was used for the sited on a bench random action
	private Transform rightHand;
	
	//This temporary value was used to find someone to talk with
	private Vector3 tempTarget;
	
	//Post cards that were prespawned for the random slipcard sheets.
	private GameObject postCard;
	
	//Array to hold all the possible next waypoints in intersections
	private int[] validNext = new int[3];
	
	//Controls if the character must stop in action
	private bool stopChar;
	
	//Access the bool that controls if the agent is scared.
	public bool Scared;
	
	//Navmesh agent
	[HideInInspector]
	public NavMeshAgent myAgent;		
	
	//Thirs person given by asset packs
	private ThirdPersonCharacter thirdPerson;
	
	//Delegate that get creates in the action controller
	public onPause OnPause;
	
	//Is it initialized?
	private bool Initialized;
	
	//Is the agents of the desinger?
	public bool paused;
	
	//Is this character is using props?
	private bool IsUsingProp;
	
	//Manual waypoint?
	public bool ManualWaypoint;
	
	//The target of the character?
	private Vector3 LastMothaFockaPosition;

    #region Public methods

    /// <summary>
    /// Initializes the pedestrian
    /// </summary>
	public void Initialize ()
	{
		myAgent = GetComponent < NavMeshAgent >();

        actionsController = GetComponent < AnimationActionsController >();

		thirdPerson = GetComponent <ThirdPersonCharacter >();

		Initialized = true;
    }
	
	/// <summary>
	/// When enabled the character will be inserted in a list of active characters, in case they must pause and make and return to do another action.
	/// Also will add the delegate to the action manager.
	/// </summary>
	void OnEnable ()
	{
		activeCharacters.Add (this);
		// Requires an AnimationActionsController on the object; the handler is removed again in
		// OnDisable, so repeated enabling does not stack it.
		GetComponent < AnimationActionsController >().OnPause += Pause;
    }

	void OnDisable ()
	{
		activeCharacters.Remove (this);
		GetComponent < AnimationActionsController >().OnPause -= Pause;
    }

	/// <summary>
	/// All characters are going to be peaceful again.
	/// </summary>
	public static void PacifyPedestrians ()
	{
		for (int i = 0; i < activeCharacters.Count; i++) {
			activeCharacters [i].Scared = false;
		}
	}

	/// <summary>
	/// Set paused characters as required by desinger.
	/// </summary>
	/// <param name="stop">It's the value of the pause state to be set.</param>
	public void Pause (bool stop)
	{
		paused = stop;
	}
    #endregion	

    #region Private methods

	//The waypoints target to be set to the character
	public WaypointListItem Position {
		
		private get {
			return targetWaypoint;
		}
		
		set {
			// Setting a waypoint before Initialize was called initializes lazily.
			if (!Initialized) {
				Initialize ();
			}
			stopChar = false;
			charSpeed = 0.5f;
			targetWaypoint = value;
			IsUsingProp = false;

			actionsController.StopAction ();
			Scared = false;
			// Manual waypoint characters keep their placed position and only take the new route.
			if (!ManualWaypoint) {
				transform.position = targetWaypoint.position;
			}

			myAgent.enabled = true;
			// The agent is enabled and the object activated before SetTarget, since SetDestination
			// needs an active agent.
			gameObject.SetActive(true);
			SetTarget ();
		}
	}

	void Update ()
	{
		if (!Initialized || paused) {
			return;
		}
		
		if (myAgent.hasPath) {
			if (!IsUsingProp) {
				// While a prop is in use the character does not move on to the next waypoint.
				if (myAgent.remainingDistance <= myAgent.stoppingDistance) {
					SetTarget ();
				}
			}
			
			charSpeed = 0.5f;
			if (Scared) {
				charSpeed = 1f;
			}

			// Stopping overrides the scared speed of 1 and the walking speed of 0.5.
			if (stopChar) {
				charSpeed = 0f;
			} 

			myAgent.speed = charSpeed;

			if (!stopChar) {
				thirdPerson.Move (myAgent.desiredVelocity, false, false, false);
			}

			
		}
	}

	/// <summary>
	/// Set the next valid target to the navmesh agent.
	/// </summary>
	void SetTarget ()
	{
		int valids = 0;
		
		if (targetWaypoint.next != -1) {
			validNext [valids] = targetWaypoint.next;
			valids++;
		}
		
		if (targetWaypoint.right != -1) {
			validNext [valids] = targetWaypoint.right;
			valids++;
		}
		
		if (targetWaypoint.left != -1) {
			validNext [valids] = targetWaypoint.left;
			valids++;
		}
		
		// If all three links are -1, valids is 0, and index 0 then holds a stale or default entry.
		int selected = Random.Range (0, valids);
		
		int target = validNext [selected];
		
		targetWaypoint = PathFinder.path [target];
		myAgent.SetDestination (targetWaypoint.position);
	}

	/// <summary>
	/// Checkk if the character is near the player
	/// </summary>
	/// <returns><c>true</c>, if the character is near, <c>false</c> otherwise.</returns>
	public bool IsNear ()
	{
		// A squared distance of 10000 means within 100 m of the player.
		if ((GTA2GameManager.instance.PlayerCharacter.transform.position - transform.position).sqrMagnitude < 10000) {
			return true;
		}
		
		return false;
	}
    #endregion

	//List to keep track of all active characters ( not sitted nor talking)
	static public List <NavmeshPedestrianController> activeCharacters = new List <NavmeshPedestrianController>();
}
