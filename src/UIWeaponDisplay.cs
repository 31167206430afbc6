/*
 * Shows the active weapon's ammo as a partial bar plus a count of extra full boxes of 100,
 * refreshing whenever the weapon changes or fires.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class UIWeaponDisplay : MonoBehaviour {

	public TextMeshProUGUI totalAmmoText;


	public GameObject BoxAmmo;
	public UnityEngine.UI.Image AmmoBar;
	const int MaxAmmoPerBar = 100;

	public UnityEngine.UI.Image[] AmmoConsumiptionViwer;
	// Use this for initialization
	void Start () 
	{
		StartCoroutine (FirstFrame ());
	}

	IEnumerator FirstFrame()
	{
		// Waits one frame before subscribing and drawing, so the weapon controller's state exists
		// first.
		yield return null;
		FPSWeaponsController.OnWeaponChanged += UpdateTexts;
		FPSWeaponsController.OnWeaponShot += UpdateTexts;
		UpdateTexts ();
	}

	void OnDestroy()
	{
		FPSWeaponsController.OnWeaponChanged -= UpdateTexts;
		FPSWeaponsController.OnWeaponShot -= UpdateTexts;
	}

	public void ForceUpdate()
	{
		// Sets ammo to 500 and stores that amount in the billing currency before redrawing.
		FPSWeaponsController.CurrentAmmoTotal = 500;
		TGTools.Billing.SetCurrentyAmount(TGInAppsCurrencyName.AIR_SUPPORT, FPSWeaponsController.CurrentAmmoTotal);
		UpdateTexts ();
	}

	public void UpdateTexts () 
	{
		GTA2GameManager.instance.canvasController.OnUseGunFPSWeaponControlerIndex ();

		for (int i = 0; i < AmmoConsumiptionViwer.Length; i++) 
		{
			// Enables the first N consumption icons, where N is the weapon's ammo type value.
			AmmoConsumiptionViwer [i].enabled = i < (int)FPSWeaponsController.ActiveWeaponAttributes.ammoType;
		}
			
		int boxes = Mathf.FloorToInt ((FPSWeaponsController.CurrentAmmoTotal) / MaxAmmoPerBar);

		// An exact multiple counts one box fewer so the bar shows full: 200 gives "+1" and a full
		// bar, 250 gives "+2" and half a bar, 100 hides the box with a full bar.
		if (boxes > 0 && FPSWeaponsController.CurrentAmmoTotal % MaxAmmoPerBar == 0) {
			boxes--;
		}
		
		if (boxes > 0) 
		{
			BoxAmmo.SetActive (true);	
			totalAmmoText.text = "+"+boxes.ToString ();
		} 
		else 
		{
			BoxAmmo.SetActive (false);
		}
			
		AmmoBar.fillAmount = (FPSWeaponsController.CurrentAmmoTotal - (boxes*100)) /100f;
	}
}
