/*
 * Runs a vehicle theft objective. On enable it takes a target car from the pool, tags it with
 * vehicleID, colours it and starts it from a random waypoint. Update checks whether the player is
 * in a car carrying that ID; TargetAquired copies this state into Garage.FinishMissionOnClear and
 * moves the objective marker between the car and the nearest garage. The mission fails whenever
 * the tracked vehicle's health reports it dead.
 */
using UnityEngine;

public class VehicleHeistMission : MonoBehaviour
{
    public static bool TargetAquired
    {
        get { return targetAquired;}
        set
        {
            // Writes through to the garage only when the value actually changes.
            if (value != targetAquired)
            {
                targetAquired = value;
                Garage.FinishMissionOnClear = targetAquired;
            }
        }
    }
    private static bool targetAquired = false;
    public PooledObjectType vehicleType;
    public GameObject vehicle;
    public HealthHandler vehicleHealth;
    public int vehicleID;
    private bool verifiedVehicleEntered;
    private bool TextSent;
    private Transform closestGarage;

    void Update()
    {
        if (!TargetAquired)
        {
            if (GTA2GameManager.instance.PlayerInsideVehicle)
            {
                // The ID check runs once per entry; leaving a car clears the flag, so the next car
                // entered is checked again.
                if (!verifiedVehicleEntered)
                {
                    verifiedVehicleEntered = true;
                    TargetAquired = (GTA2GameManager.instance.PlayerCar.GetComponent<VehicleID>().ID == vehicleID);
                    if (TargetAquired)
                    {
                        vehicleHealth = GTA2GameManager.instance.PlayerCar.GetComponentInChildren<HealthHandler>();
                        // The garage is chosen once, at the moment of the match, by the player's
                        // position at that time.
                        closestGarage = Garage.GetClosestTo(ThirdPersonPlayerController.PlayerTransform.position).transform;
                        GlobalMissionsManager.SetObjectivePosition(closestGarage.transform.position, true);
                    }
                }
            }
            else if (verifiedVehicleEntered)
            {
                verifiedVehicleEntered = false;
            }
        }
        else if (!GTA2GameManager.instance.PlayerInsideVehicle)
        {
            TargetAquired = false;
        }

        // Before a match, vehicleHealth belongs to the spawned car; after a match it belongs to
        // the player's car.
        if(!vehicleHealth.IsAlive)
            GlobalMissionsManager.FailMission();
        
        if (!TargetAquired)
        {
            GlobalMissionsManager.SetObjectivePosition(vehicle.transform.position, true);
        }
        else if (!TextSent)
        {
            // TextSent is never cleared, so this notoriety raise and task text happen only once
            // per component, even if the car is lost and retaken.
            NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.VIPKill);
            GTA2GameManager.instance.canvasController.DisplayText(GlobalMissionsManager.CurrentActiveMission().tasks[2]);
            TextSent = true;
        }

    }

    void OnEnable()
    {
        verifiedVehicleEntered = false;
        TargetAquired = false;
        SpawnVehicle();
    }

    void OnDisable()
    {
        // Clears the ID on the player's current car so it no longer matches the target.
        if(GTA2GameManager.instance.PlayerCar != null) GTA2GameManager.instance.PlayerCar.GetComponent<VehicleID>().ID = 0;
        TargetAquired = false;
        vehicle.SetActive(false);
    }

    private void SpawnVehicle()
    {
        // Uses the pool call without a reuse rule, so this returns null if the pool's next slot is
        // still active.
        vehicle = PoolingManager.Instantiate(PooledObjectType.VehicleHeistTarget1);
        vehicle.GetComponent<VehicleID>().ID = vehicleID;
        vehicleHealth = vehicle.GetComponentInChildren<HealthHandler>();
        var s = vehicle.GetComponent<TrafficSystemCar>();
        s.Parked = false;

        // Integer Random.Range excludes the upper bound, so k always indexes a valid preset; the
        // same range rule keeps the waypoint index below 366.
        var k = Random.Range(0, s.colorPresets.PresetColors.Length);
        s.renderMaterial.SetColor("_Color", s.colorPresets.PresetColors[k]);
        s.colorPresets.SelectedColor = s.colorPresets.PresetColors[k];

        s.targetWaypoint = PathFinder.path[Random.Range(0, 366)];

        vehicle.transform.position = s.targetWaypoint.position;
        s.SpawnedPos = s.targetWaypoint.position;
        vehicle.transform.eulerAngles = s.targetWaypoint.rotation;

        // Cancels pending invokes and clears the initialised flag, so Inicializar sets the car up
        // again at its new position.
        s.CancelInvoke();
        s.inicializado = false;
        s.Inicializar();
    }
}
