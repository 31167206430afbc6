using UnityEngine;


/// <summary>
/// Logs a stack trace whenever this object is disabled, to find what disabled it.
/// </summary>
public class WhoDisabledThis : MonoBehaviour {

    // Use this for initialization
    void Start () {
		

	}
	
	// Update is called once per frame
	void Update () {
		
	}


    private void OnDisable()
    {

        Debug.Log(StackTraceUtility.ExtractStackTrace());

    }

}
