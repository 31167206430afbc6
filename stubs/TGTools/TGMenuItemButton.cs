// Stand-in for TGTools' store item button (the maker's platform kit): shows its item's price and, on click, announces the item by name.
using System;
using UnityEngine;
using UnityEngine.UI;

public class TGMenuItemButton : MonoBehaviour
{
	public static event Action<string> onMenuItemSelected;

	// The item's bundle id; for the store it is also the name of its prefab (PlayableVehicles/ or MenuGuns/).
	public string itemName;
	Text priceLabel;

	void Start()
	{
		UpdateComponentLinks();
		UpdateInAppText();
	}

	public void UpdateComponentLinks()
	{
		priceLabel = GetComponentInChildren<Text>(true);
	}

	public void UpdateInAppText()
	{
		if (priceLabel != null)
			priceLabel.text = TGTools.Billing.GetInApp(itemName).priceText;
	}

	// Called by the button's click.
	public void OnClick()
	{
		if (onMenuItemSelected != null)
			onMenuItemSelected(itemName);
	}
}
