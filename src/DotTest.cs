using UnityEngine;


/// <summary>
/// Shows in the inspector the cosine between facing and the direction to the target.
/// </summary>
public class DotTest : MonoBehaviour {

    public Transform target;
    public float angle;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // 1 means facing straight at the target, -1 directly away. Needs target assigned.
        angle = Vector3.Dot(transform.forward , (target.position- transform.position).normalized );
    }
}
