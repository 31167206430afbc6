using UnityEngine;

public class TGFixedOceanHeight : MonoBehaviour {

		
	public float oceanHeight;
	
	
	// Update is called once per frame
	void Update () 
	{
		// Pins world Y to oceanHeight every frame, leaving X and Z free to move.
		Vector3 pos = transform.position;
		pos.y = oceanHeight;
		transform.position = pos;
	}
}
