/*
 * Every ten seconds this checks a vehicle. Once the player drives it, this component removes
 * itself; otherwise the vehicle is destroyed when it is over 20 units from the player by Chebyshev
 * distance.
 */
using System.Collections;
using UnityEngine;

public class DestroyVehicleAndCheckPlayerInside : MonoBehaviour {

	private WaitForSeconds waits = new WaitForSeconds(10f);
	
	void Start (){
		StartCoroutine(waitDestroy());
	}

	IEnumerator waitDestroy()
	{
		while (true)
		{
			yield return waits;
			if (GTA2GameManager.instance.PlayerInsideVehicle && GTA2GameManager.instance.PlayerCar==gameObject)
			{
				Destroy(this);
			}
			else if (MathfUtils.ChebyshevDistance(ThirdPersonPlayerController.PlayerTransform.position,transform.position)>20)
			{
				Destroy(gameObject);
			}
		}
	}
}
