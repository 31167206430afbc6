using UnityEngine;


/// <summary>
/// Editor check of how parallel this object faces to a given direction.
/// </summary>
public class DirectionTest : MonoBehaviour {


    public Vector3 comparedDirection = Vector3.up;

    // Use this for initialization
    void Start() {

    }
	
	// Update is called once per frame
	void Update () {
		
	}


    [ContextMenu("Test")] public void Test()
    {

        // Absolute dot product, so facing along or against the direction both give 1, and
        // perpendicular gives 0.
        var value = Mathf.Abs( Vector3.Dot(transform.forward ,  comparedDirection));
        var c = Color.Lerp(Color.red, Color.green , value);

        Debug.DrawLine(transform.position, transform.position+transform.forward, c, 10 );


    }

}
