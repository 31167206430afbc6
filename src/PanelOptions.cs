/*
 * Pauses the game and sets the game manager's cursor state to false while the panel is enabled,
 * reversing both on disable, and offers quality, purchase-restore and quit actions.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelOptions : MonoBehaviour {

	public Toggle[] quality;


	private void OnEnable()
	{
		GTA2GameManager.instance.ChangeCusorState(false);
		TGTools.PauseGame(true);
	}

	private void OnDisable()
	{
		GTA2GameManager.instance.ChangeCusorState(true);
		TGTools.PauseGame(false);
	}

	void Start () {
		// Each quality level is an index into this array, so the toggles must follow the quality
		// settings order.
		quality[QualitySettings.GetQualityLevel()].isOn = true;
	}


	public void ChangeQuality(int level){
		QualitySettings.SetQualityLevel(level,true);
	}

	//InApp related
	public void RestorePurchase() {
		TGTools.Billing.RestorePurchases ();
	}

	public void LeaveGame()
	{
		Application.Quit();
	}
}
