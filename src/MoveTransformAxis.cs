using UnityEngine;

public class MoveTransformAxis : MonoBehaviour {
    public Vector3 translate;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Moves in local space at translate units per second.
        transform.Translate(translate * Time.deltaTime);
	}
}
