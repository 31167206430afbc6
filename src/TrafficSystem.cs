/*
 * Pools the TrafficSystemCar children of cars. Once per second it moves cars that are too far away
 * or out of view to new spawn waypoints near the route. Reposicionar rebuilds nearWaypoints around
 * pathFinder.correctedPath[0] using CheckSpawnPoint, then tops up activeCars from inactiveCars.
 * For each car to recycle, it moves this object's sphere trigger to a random candidate and waits
 * one physics step for OnTriggerStay to report overlaps. It then either places the car there or
 * returns it to the pool. The inSpawnerList flag on path entries marks waypoints already
 * collected, so that none is added twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrafficSystem : MonoBehaviour
{
	
	public PathFinder pathFinder;
	public int densidade;
	public GameObject vehicle;

	public Transform cars;
	[HideInInspector]
	List<int> nearWaypoints = new List<int>();

	List<TrafficSystemCar> activeCars = new List<TrafficSystemCar>();
	List<TrafficSystemCar> inactiveCars = new List<TrafficSystemCar>();

	private TrafficSystemCar[] vehicleList;
	
	int spawnerWaypoint;
	SphereCollider spawnerTrigger;
	/// <summary>
	/// Counts vehicle overlaps seen by the trigger during the single physics step after it is
	/// moved.
	/// </summary>
	int spawnerPointCollisions;
	bool isRoad;
	Transform cameraTransform;
	public bool insideRoad;

	WaitForSeconds esperarUm = new WaitForSeconds(1f);
	WaitForFixedUpdate esperarFixed = new WaitForFixedUpdate();

	private void AtivarCarros() {
		// Moves random pooled cars to the active list until the density is reached or the pool is
		// empty.
		while (activeCars.Count < densidade && inactiveCars.Count > 0) {
			int i = Random.Range (0, inactiveCars.Count);
			activeCars.Add (inactiveCars [i]);
			inactiveCars.RemoveAt (i);
		}
	}

	private void Desativar(int index) {
		// Indexes past the end are ignored. Callers in a loop decrement their index afterwards,
		// because RemoveAt shifts the later cars down.
		if (index < activeCars.Count) {
			activeCars [index].Desativar ();
			inactiveCars.Add (activeCars [index]);
			activeCars.RemoveAt (index);
		}
	}

	IEnumerator Reposicionar()
	{
		while (true)
		{
			if (vehicle)
			{
				// The quality level overrides any inspector value: 10 cars at level 5 and above, 3
				// below that.
				if (QualitySettings.GetQualityLevel() >= 5) {
					densidade = 10;
				} else if (QualitySettings.GetQualityLevel() < 5) {
					densidade = 3;
				}
				int nearCount = nearWaypoints.Count;
				// Clears the previous cycle's marks first, so those waypoints can be collected
				// again.
				for (int i = 0; i < nearCount; i++) {
					PathFinder.path [nearWaypoints [i]].inSpawnerList = false;
				}
				nearWaypoints.Clear ();
				PathPoint target = pathFinder.correctedPath [0];
				bool roadFront = false;
				bool roadBack = false;
				if (target != null) {
					int index = target.waypointIndex;
					// Scans 100 indexes centred on the current route waypoint. Negative indexes
					// and indexes past the path end come back as negative, or -1, and are skipped.
					for (int i = index - 50; i < index + 50; i++) {
						int j = -1;
						for (int k = 0; k < 2; k++) {
							switch (k)
							{
							case 0:
								j = GetWaypointIndex (i);
								break;
							case 1:
								// The second pass follows the waypoint's next link, which can jump
								// outside the scanned window.
								if (j >= 0) {
									j = PathFinder.path [i].next;
								}
								break;
							}
							if (j >= 0 && k == 0 && !PathFinder.path [j].inSpawnerList && CheckSpawnPoint (j)) {
								nearWaypoints.Add (j);
								PathFinder.path [j].inSpawnerList = true;
							}
							if (j >= 0 && k == 1) {
								if (!roadFront || !roadBack) {
									if (!PathFinder.path [j].inSpawnerList && CheckSpawnPoint (j)) {
										nearWaypoints.Add (j);
										PathFinder.path [j].inSpawnerList = true;
										int z = j;
										// When the linked waypoint lies outside the window, a
										// second 100-index window is scanned around it. This
										// happens at most once for a point in view and once for a
										// point out of view.
										if (z < index - 50 || z > index + 50) {
											bool zero = false;
											if (!roadFront && CheckFront (j)) {
												roadFront = true;
												zero = true;
											} else if (!roadBack && !CheckFront (j)) {
												roadBack = true;
												zero = true;
											}
											if (zero) {
												for (int z2 = z - 50; z2 < z + 50; z2++) {
													j = GetWaypointIndex (z2);
													if (j >= 0 && !PathFinder.path [j].inSpawnerList && CheckSpawnPoint (j)) {
														nearWaypoints.Add (j);
														PathFinder.path [j].inSpawnerList = true;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				AtivarCarros ();
				for (int i = 0; i < activeCars.Count; i++) {
					Vector3 posicaoNaCamera = Camera.main.WorldToViewportPoint (activeCars [i].transform.position);
					float distancia = (vehicle.transform.position - activeCars [i].transform.position).sqrMagnitude;
					// A car is recycled when it is farther than 300 units (90000 squared). It is
					// also recycled when it is farther than 40 units (1600 squared), outside the
					// viewport or behind the camera, and the camera's x angle is under 32.
					if (distancia > 90000f || (distancia > 1600f && (posicaoNaCamera.x < 0f || posicaoNaCamera.x > 1f || posicaoNaCamera.y < 0f || posicaoNaCamera.y > 1f || posicaoNaCamera.z < 0f) && Mathf.Abs (cameraTransform.eulerAngles.x) < 32f)) {
						// When more cars are active than the density allows, the extra car goes
						// back to the pool instead of being moved.
						if (activeCars.Count > densidade) {
							Desativar (i);
							i--;
						} else {
							SelecionarWaypoint ();
							if (spawnerWaypoint >= 0) {
								transform.position = PathFinder.path [spawnerWaypoint].position - PathFinder.Gameoffset;
								transform.rotation = Quaternion.Euler (PathFinder.path [spawnerWaypoint].rotation);
								insideRoad = false;
								isRoad = false;
								spawnerPointCollisions = 0;
								spawnerTrigger.enabled = true;
								// Waits one physics step so that OnTriggerStay can count the
								// vehicles and detect road at the new spot.
								yield return esperarFixed;
								if (spawnerPointCollisions == 0 && isRoad && !insideRoad) {
									// Removes the recycled car from every active car's collision
									// list and lets each one re-check whether it still has to
									// stop.
									for (int k = 0; k < activeCars.Count; k++) {
										activeCars [k].RemoveFromCollisionList (activeCars [i].name);
										activeCars [k].CheckStop ();
									}
									int r = Random.Range (0, activeCars [i].colorPresets.PresetColors.Length);
									activeCars [i].renderMaterial.SetColor ("_Color", activeCars [i].colorPresets.PresetColors [r]);
									activeCars [i].CancelInvoke ();
									activeCars [i].inicializado = false;
									activeCars [i].transform.position = PathFinder.path [spawnerWaypoint].position - PathFinder.Gameoffset;
									activeCars [i].transform.rotation = Quaternion.Euler (PathFinder.path [spawnerWaypoint].rotation);
									activeCars [i].targetWaypoint = PathFinder.path [spawnerWaypoint];
									activeCars [i].Inicializar ();
								} else {
									Desativar (i);
									i--;
								}
							} else {
								Desativar (i);
								i--;
							}
						}
					}
				}
				yield return esperarUm;
			}
			else {
				yield return esperarFixed;
			}
		}
	}

	/// <summary>
	/// Returns the index unchanged when it is below the path count, otherwise -1.
	/// </summary>
	int GetWaypointIndex(int index) {
		int indice = -1;
		if (index < PathFinder.path.Count) {
			indice = index;
		}
		return indice;
	}
	
	bool CheckSpawnPoint(int index) {
		bool isVisible = false;
		Vector3 screenPoint = Camera.main.WorldToViewportPoint(PathFinder.path[index].position - PathFinder.Gameoffset);
		float distancia = (vehicle.transform.position - (PathFinder.path[index].position - PathFinder.Gameoffset)).sqrMagnitude;
		// Accepts points within 100 units that are behind the camera, or points between 165 and
		// 300 units (27225 and 90000 squared) that are inside the viewport. Crossings, red-light
		// waypoints and waypoints flagged notSpawner are refused.
		if ((distancia < 10000f && screenPoint.z < 0f) || (distancia > 27225f && distancia < 90000f && screenPoint.x >= 0f && screenPoint.x <= 1f && screenPoint.y >= 0f && screenPoint.y <= 1f && screenPoint.z > 0f)) {
			if (!PathFinder.path [index].crossing && !PathFinder.path [index].redLight && !PathFinder.path [index].notSpawner) {
				isVisible = true;
			}
		}
		return isVisible;
	}

	public IEnumerator StopInterpolation()
	{
		for (int i = 0; i < activeCars.Count; i++)
		{
		}
	
		yield return new WaitForFixedUpdate();

		for (int i = 0; i < activeCars.Count; i++)
		{
		}
	}

	void ResetInterpolation()
	{
		for (int i = 0; i < activeCars.Count; i++)
		{
		}
	}

	/// <summary>
	/// True when the waypoint projects inside the viewport and in front of the camera.
	/// </summary>
	bool CheckFront(int index) {
		bool isFront = false;
		Vector3 screenPoint = Camera.main.WorldToViewportPoint(PathFinder.path[index].position - PathFinder.Gameoffset);
		if (screenPoint.x >= 0f && screenPoint.x <= 1f && screenPoint.y >= 0f && screenPoint.y <= 1f && screenPoint.z > 0f) {
			isFront = true;
		}
		return isFront;
	}
	
	void SelecionarWaypoint() {
		if (nearWaypoints.Count == 0) {
			spawnerWaypoint = -1;
		}
		else {
			int i = Random.Range(0, nearWaypoints.Count);
			spawnerWaypoint = nearWaypoints [i];
		}
	}

	public void PausarTrafficSystem() {
		StopAllCoroutines ();
		// Always removes index 0 until the list is empty.
		while(activeCars.Count > 0) {
			Desativar (0);
		}
	}

	public void ReiniciarTrafficSystem() {
		StartCoroutine (Reposicionar ());
	}

	void Initialize()
	{
		cameraTransform = Camera.main.transform;
		
		spawnerTrigger = GetComponent<SphereCollider>();
		spawnerTrigger.enabled = false;
		spawnerPointCollisions = 0;
		
		int carNumb = 0;
		
		// The true argument also collects cars whose objects are inactive.
		vehicleList = cars.GetComponentsInChildren<TrafficSystemCar>(true);

		foreach (TrafficSystemCar car in vehicleList)
		{
			// Gives each car a distinct name. Cars remove each other from their collision lists by
			// this name.
			car.transform.name = "Vehicle" + carNumb;
			carNumb++;
			inactiveCars.Add(car);
		}
		StartCoroutine ("Reposicionar");
	}

	void Start()
	{
		Initialize();	
	}

	void OnValidate()
	{
		// Limits the density to between 1 and 40.
		densidade = Mathf.Clamp(densidade, 1, 40);
	}

	void OnTriggerStay(Collider other)
	{
		// Counts every overlapping collider tagged Vehicle, and marks the spot as road if any
		// collider tagged Road overlaps.
		if (other.CompareTag("Vehicle"))
		{
			spawnerPointCollisions++;
		}
		if (other.CompareTag("Road"))
		{
			isRoad = true;
		}
	}

}

[System.Serializable]
public class CarCollision
{
	public int otherName;
	public bool responsible;
	public TrafficSystemCar otherCar;

	public CarCollision(string otherName, bool responsible, TrafficSystemCar otherCar)
	{
		// Stores the name as an int hash rather than the string itself.
		this.otherName = Animator.StringToHash(otherName);
		this.responsible = responsible;
		this.otherCar = otherCar;
	}
}
