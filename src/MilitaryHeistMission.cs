/*
 * Runs a heist in which the player must take a specific spawned vehicle and, while driving it,
 * destroy a random set of at least three targets. Enabling picks and arms the targets, spawns the
 * vehicle and hooks the vehicle enter and exit events. While the player sits in the car with the
 * matching ID, the targets are enabled on the mission layer and the objective marks the closest
 * living one. Leaving the car disables them and marks the car again. The last target death wins
 * the mission, and losing the vehicle fails it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MilitaryHeistMission : MonoBehaviour {

    [Header("Vehicle")]
	public GameObject Vehicle;
	public Transform vehicleSpawnPosition;
	public bool VehicleAquired;
	/// <summary>
	/// Written to the spawned car's VehicleID and compared on entry. The value 1000 also triggers
	/// the preset recolour in SpawnVehicle.
	/// </summary>
	public int vehicleID = 1000;
	[HideInInspector]
	public GameObject missionVehicle;
	
	[Header("Destroy targets")]
	public Layers onMissionLayer = Layers.Enemies;
	public Layers outOfMissionLayer = Layers.Terrain;
	public HealthHandler[] targetHealths;
    public VehicleFindScript vehicleFS;
    public TGDestroyAircraft destroyAircraft;
    private List<HealthHandler> RandomizedTargets = new List<HealthHandler>();
	private int targetsDestroyed;

    /// <summary>
    /// Until the car is taken, the objective follows it once per interval rather than every frame.
    /// </summary>
    private const float vehicleCheckInterval = 1f;
    private float vehicleCheckElapsed = 0f;

    void OnEnable()
	{
		targetsDestroyed = 0;
		// Targets are chosen first, because ConfigTargets subscribes to and renews only the chosen
		// ones.
		RandomizeTargets();
		VehicleAquired = false;
		ConfigTargets(true);
		// SpawnVehicle sets vehicleFS, which Update reads each frame.
		SpawnVehicle();
        // Entering runs the check against the current vehicle state; leaving has its own handler,
        // as the player still counts as inside the vehicle when OnVehicleExit is raised.
        GTA2GameManager.OnVehicleEnter += CheckTargetAquired;
        GTA2GameManager.OnVehicleExit += OnVehicleLeave;
    }
	void OnDisable()
	{
		ConfigTargets(false);
		RandomizedTargets.Clear();
		DespawnVehicle();
        destroyAircraft = null;
        GTA2GameManager.OnVehicleEnter -= CheckTargetAquired;
        GTA2GameManager.OnVehicleExit -= OnVehicleLeave;
    }

	void SpawnVehicle()
	{
		missionVehicle = Instantiate(Vehicle);
		if (missionVehicle != null)
		{
			missionVehicle.transform.position = vehicleSpawnPosition.position;
			missionVehicle.transform.rotation = vehicleSpawnPosition.rotation;
			// set the vehicle ID
			missionVehicle.GetComponent<VehicleID>().ID = vehicleID;
            vehicleFS = missionVehicle.GetComponent<VehicleFindScript>();
            destroyAircraft = missionVehicle.GetComponentInChildren<TGDestroyAircraft>();
            if (vehicleID == 1000)
            {
                // change the color
                missionVehicle.GetComponent<EVP.VehicleDamage>().CarRenderers.material.SetColor("_Color", missionVehicle.GetComponent<VehicleColorPresets>().PresetColors[0]);
            }            

            GlobalMissionsManager.SetObjectivePosition(missionVehicle.transform.position, true);
		}
	}
	void DespawnVehicle()
	{
		if(GTA2GameManager.instance.PlayerInsideVehicle && GTA2GameManager.instance.PlayerCar == missionVehicle) {
			// If the player is driving the mission car, it is ejected and destroyed after two
			// seconds; otherwise the car is destroyed after one second.
			GTA2GameManager.instance.PlayerCar.AddComponent<onlyDestroyAfterSeconds>().time = 2f;
			GTA2GameManager.instance.ExitVehicle();
		} else
			Destroy(missionVehicle, 1f);
	}


	void Update()
	{
        // destroyAircraft is optional; a destroyed vehicle alone is enough to fail.
        if (vehicleFS.isDestroyed || (destroyAircraft != null && destroyAircraft.isAirplaneDead))
        {
            GlobalMissionsManager.FailMission();
        }
		if(!VehicleAquired)
		{
            vehicleCheckElapsed += Time.deltaTime;
            if (vehicleCheckElapsed >= vehicleCheckInterval)
            {
                vehicleCheckElapsed = 0f;
                GlobalMissionsManager.SetObjectivePosition(missionVehicle.transform.position, true);
            }

        }

    }

    private void CheckTargetAquired()
	{
		
		// PlayerCar must carry a VehicleID component for this comparison.
		bool vehicleAquired =  GTA2GameManager.instance.PlayerInsideVehicle && 
								GTA2GameManager.instance.PlayerCar.GetComponent<VehicleID>().ID == vehicleID;

		if(vehicleAquired ) {
			// Acts only on the transition into the car, so re-entering after leaving shows the
			// text again and re-targets.
			if(!VehicleAquired) {
				// vehicle was not aquired, show the objective
				GTA2GameManager.instance.canvasController.DisplayText(GlobalMissionsManager.CurrentActiveMission().tasks[2]);
				EnableTargets();
				SetTargetToClosest();
			}
		} else {
			// Entering any other vehicle counts as leaving the mission car.
			OnVehicleLeave();
		}
		VehicleAquired = vehicleAquired;
		
	}
	private void OnVehicleLeave()
	{
		// Acts only if the car was held, so a plain exit from another vehicle changes nothing.
		if(VehicleAquired) {
			// lose targets
			VehicleAquired = false;
			// disable the targets for the mission
			DisableTargets();
			// show the position of the vehicle for the user
			GlobalMissionsManager.SetObjectivePosition(missionVehicle.transform.position, true);
		}
	}

    void EnableTargets()
    {
        for (int i = 0; i < RandomizedTargets.Count; i++)
        {
			RandomizedTargets[i].enabled = true;
            // update the layers
            RandomizedTargets[i].gameObject.layer = (int)onMissionLayer;
        }
    }
    /// <summary>
    /// Enabling subscribes and disabling unsubscribes. OnDisable therefore calls this before
    /// clearing the list; both paths renew the targets.
    /// </summary>
    void ConfigTargets(bool enable)
	{
		for (int i = 0; i < RandomizedTargets.Count; i++)
		{
			if(enable)
				RandomizedTargets[i].OnDeath += TargetDestroyed;
			else
				RandomizedTargets[i].OnDeath -= TargetDestroyed;
			// restore the target
			RandomizedTargets[i].Renew();
        }
	}

	void DisableTargets()
	{
		// Unlike EnableTargets, this walks every targetHealths entry, skipping nulls, so unchosen
		// targets also return to the out-of-mission layer.
		for (int i = 0; i < targetHealths.Length; i++)
		{
			if(targetHealths[i] != null)
			{
				targetHealths[i].enabled = false;
				// update layers
				targetHealths[i].gameObject.layer = (int)outOfMissionLayer;
			}
        }
	}
	
	void SetTargetToClosest()
	{
		float minDistance = float.MaxValue;
		int index = -1;
		for (int i = 0; i < RandomizedTargets.Count; i++)
		{
			// The Chebyshev distance is the largest per-axis difference; an offset of (3, 0, 4)
			// gives 4. Dead targets are skipped, and if none are alive the objective stays where
			// it was.
			float dist = MathfUtils.ChebyshevDistance(RandomizedTargets[i].CenterOfMass.position, ThirdPersonPlayerController.PlayerTransform.position);
			if(RandomizedTargets[i].IsAlive && dist < minDistance){
				minDistance = dist;
				index = i;
			}
		}
		if(index != -1) {
			GlobalMissionsManager.SetObjectivePosition(RandomizedTargets[index].CenterOfMass.position, true);
		}
	}

    void RandomizeTargets()
    {
        // The whole draw repeats until at least three are chosen, so targetHealths needs at least
        // three entries.
        for (int i = 0; i < targetHealths.Length; i++)
        {
            // The integer Range gives 0, 1 or 2, so each target has a one-in-three chance.
            if (Random.Range(0, 3) == 1) // 33 % chance
                RandomizedTargets.Add(targetHealths[i]);
        }
		// check if the targets are less than 3
		if(RandomizedTargets.Count < 3) {
			// clear the randomized targets and restart the randomization by calling the function again (recursive)
			RandomizedTargets.Clear();
			RandomizeTargets();
		}
    }

	void TargetDestroyed()
	{
		NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.DestroyedCityObject);
		targetsDestroyed++;
		// Each OnDeath call counts once; reaching the number of chosen targets wins.
		if(targetsDestroyed >= RandomizedTargets.Count) {
			MissionAccomplished();
		} else {
			// set the target to another
			SetTargetToClosest();
		}
	}

	void MissionAccomplished()
	{
		// 0 makes the manager rank by its own mission timer.
		GlobalMissionsManager.WinMission(0); // calculate time
	}
}
