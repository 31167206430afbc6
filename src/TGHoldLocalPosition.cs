using UnityEngine;

public class TGHoldLocalPosition : MonoBehaviour 
{
	public Vector3 initPos;
	private Vector3 desloc;
	// Use this for initialization
	void Start () {
		initPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Locks local X and Z to their start values; only local Y may change.
		desloc = transform.localPosition;
		desloc.x = initPos.x;
		desloc.z = initPos.z;
		
		transform.localPosition = desloc;
	}
}
