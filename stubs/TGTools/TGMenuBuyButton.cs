// Stand-in for TGTools' store buy/play button (the maker's platform kit): plays (uses) a paid item, else starts its purchase, which the billing stand-in answers unpaid.
using System;
using UnityEngine;

public class TGMenuBuyButton : MonoBehaviour
{
	public static event Action<string> onPlayPressed;

	public string bundle;

	// Called by the button's click.
	public void OnClick()
	{
		if (!TGTools.Billing.IsPurchased(bundle))
		{
			TGTools.Billing.StartItemPurchase(bundle);
			return;
		}
		if (onPlayPressed != null)
			onPlayPressed(bundle);
	}
}
