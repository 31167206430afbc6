using UnityEngine;

public class HideIfMobile : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// The object is always hidden at start, with no platform check in this code.
		this.gameObject.SetActive(false);
	}
}
