/*
 * Holds a window at its starting local position every frame, shifting it 10 units right, or left
 * when goLeft is set, while the shared static forceWindowNow flag is true.
 */
using UnityEngine;

public class TGWindowFlick : MonoBehaviour {

    public bool goLeft;
    Vector3 firstPos = Vector3.zero;
    public static bool forceWindowNow = false;
	
	void Start () {
        firstPos = transform.localPosition;
	}
	
	void Update () {
        transform.localPosition = firstPos;
        if (forceWindowNow)
        {
            transform.localPosition += transform.right * (goLeft ? -10 : 10);
        }
	}
}
