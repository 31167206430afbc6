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
			// z is negative, so x and y are mirrored about the screen centre to the opposite side
			// before clamping.
			if (viewportPosition.z < 0)
			{
				viewportPosition.x = Screen.width - viewportPosition.x;
				viewportPosition.y = Screen.height - viewportPosition.y;
				viewportPosition.z = -viewportPosition.z;
			}
			rectTransform.position = viewportPosition;

			viewportPosition = rectTransform.localPosition;
			// Clamps to the parent's half size around its centre. For example, an 800-wide parent
			// limits x to -400..400.
			viewportPosition.x = Mathf.Clamp (viewportPosition.x , -screen.rect.width / 2, +screen.rect.width / 2);
			viewportPosition.y = Mathf.Clamp (viewportPosition.y , -screen.rect.height / 2, +screen.rect.height / 2);

			rectTransform.localPosition = viewportPosition;

		}
	}
}
