/*
 * Each time it is enabled, moves an assassination target to the spawn point from
 * GlobalMissionsManager and starts its LookingAlone action one second later. It sets
 * AssassinationMission.TargetEliminated when its HealthHandler reports death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssassinationTarget : MonoBehaviour {

	Transform SpawnPoint;

	WaitForSeconds wait1 = new WaitForSeconds(1f);

	public void OnEnable()
	{
		SpawnPoint = GlobalMissionsManager.GetAssassinationPoint();
		transform.position = SpawnPoint.position;
		transform.rotation = SpawnPoint.rotation;
		GetComponentInChildren<HealthHandler>().OnDeath += OnDeath;
		StartCoroutine(DelayAction());
	}

	IEnumerator DelayAction()
	{
		yield return wait1;
		GetComponent<PedestrianActionsController>().StartAction(PedestrianActionsController.PedestrianActions.LookingAlone, 0f);
	}

	public void OnDeath()
	{
		AssassinationMission.TargetEliminated = true;
	}
}
