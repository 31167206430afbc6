/*
 * Places a target marker over a world position and holds the enemy life and armour bar images.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTargetHandler : MonoBehaviour {


	public RectTransform UITargetRect;

	public Image EnemyLifeBar;
	public Image EnemyArmorBar;

	Camera MainCam;
	RectTransform UITargetRectParent;

	void Start () 
	{
		MainCam = GTA2GameManager.instance.MainCameraTransform.GetComponent<Camera> ();
		UITargetRectParent = transform.parent.GetComponent<RectTransform> ();
	}
	
	public void UpdateTargetPosition(Vector3 worldPosition)
	{
		// Offsets the screen point from the parent and divides by its scale; with scale 0.5, a
		// 100-pixel offset becomes 200 units.
		UITargetRect.anchoredPosition = (MainCam.WorldToScreenPoint (worldPosition) - UITargetRectParent.position) * (1/ UITargetRectParent.localScale.x) ;
		// Lowers the marker by half of the parent's offsetMax.y.
		UITargetRect.anchoredPosition = new Vector2 (UITargetRect.anchoredPosition.x, UITargetRect.anchoredPosition.y - UITargetRectParent.offsetMax.y / 2);
	}
}
