/*
 * Deactivates its GameObject on enable only when HideinStandAlone is true.
 */
using UnityEngine;

public class PlatformObjectHider : MonoBehaviour {

	private bool HideinStandAlone = true;
	void OnEnable()
	{
		
		HideinStandAlone = false;
		if (HideinStandAlone) {
			gameObject.SetActive (false);
		}
	}
}
