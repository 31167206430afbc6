using UnityEngine;
using UnityEngine.UI;

public class TargetMarker : MonoBehaviour {

	public Vector3 targetPosition;

	public RectTransform screen;
	RectTransform rectTransform;
	public Image myImage;

	// Use this for initialization
	void Start () 
	{
		rectTransform = GetComponent<RectTransform> ();
		screen = rectTransform.parent.GetComponent<RectTransform> ();

		myImage = GetComponent<Image> ();
	}

	void Update () 
	{
		// A zero targetPosition means no target and hides the marker.
		if (targetPosition == Vector3.zero)
			myImage.enabled = false;
		else 
		{
			if 	(!myImage.enabled)
				myImage.enabled = true;
			
			Vector3 viewportPosition = ViewModeManager.MainCamera.WorldToScreenPoint(targetPosition);

			// Setting world position to screen pixels assumes an overlay canvas. Behind the camera
			// z is negative, so multiplying by its sign mirrors x and y to the opposite side
			// before clamping.
			rectTransform.position = viewportPosition * Mathf.Sign (viewportPosition.z);

			viewportPosition = rectTransform.localPosition;
			// Clamps to the parent's half size around its centre. For example, an 800-wide parent
			// limits x to -400..400.
			viewportPosition.x = Mathf.Clamp (viewportPosition.x , -screen.rect.width / 2, +screen.rect.width / 2);
			viewportPosition.y = Mathf.Clamp (viewportPosition.y , -screen.rect.height / 2, +screen.rect.height / 2);

			rectTransform.localPosition = viewportPosition;

		}
	}
}
