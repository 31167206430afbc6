// Stand-in for TGTools' store buy/play button (the maker's platform kit): plays (uses) a paid item, pays a coin item (COINPRICE) in GC first, else starts its purchase, which the billing stand-in answers unpaid.
using System;
using UnityEngine;

public class TGMenuBuyButton : MonoBehaviour
{
	public static event Action<string> onPlayPressed;

	public string bundle;

	// Called by the button's click. A coin item is paid in GC each time it is bought, and refused with too few.
	public void OnClick()
	{
		int coins = TGTools.Billing.GetInApp(bundle).customData.COINPRICE;
		if (!TGTools.Billing.IsPurchased(bundle) && coins > 0)
		{
			if (TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC) < coins)
			{
				Debug.Log("TGTools.Billing: " + bundle + " costs " + coins + " GC, not enough");
				return;
			}
			TGTools.Billing.ExpendCurrencyAmount(TGInAppsCurrencyName.GC, coins);
		}
		else if (!TGTools.Billing.IsPurchased(bundle))
		{
			TGTools.Billing.StartItemPurchase(bundle);
			return;
		}
		if (onPlayPressed != null)
			onPlayPressed(bundle);
	}
}
