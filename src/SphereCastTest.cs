using UnityEngine;

/// <summary>
/// Load test: each frame runs three rays per sphere cast, 4000 queries at the default count.
/// </summary>
public class SphereCastTest : MonoBehaviour {

    public int count = 1000;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		for(int i =0;i< count*3; i++)
        {
            Physics.Raycast(new Ray(transform.position, Vector3.down));
        }

        for (int i = 0; i < count; i++)
        {
            Physics.SphereCast(new Ray(transform.position, Vector3.down) , 1f);
        }


    }
}
