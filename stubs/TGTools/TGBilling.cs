// Stand-in for TGTools' billing (the maker's platform kit): currencies in PlayerPrefs (a new player's balances and the in-app catalogue from InApps.txt); real-money purchases answer unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TGBilling
{
	public event Action onReceivedInApps;
	public event Action<string> onPurchasedInApp;

	Dictionary<string, TGInAppPurchase> inApps = new Dictionary<string, TGInAppPurchase>();
	HashSet<string> paid = new HashSet<string>();
	Dictionary<string, float> startingBalances = new Dictionary<string, float>();

	// The catalogue is local, so prices are known at once and onReceivedInApps is never raised;
	// the screens fill their prices on enable or after their own delay.
	public TGBilling()
	{
		using (StreamReader reader = new StreamReader(typeof(TGBilling).Assembly.GetManifestResourceStream("InApps.txt")))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.Trim() == "" || line.StartsWith("#"))
					continue;
				string[] f = line.Split(',');
				if (f[0] == "currency")
				{
					startingBalances[f[1]] = float.Parse(f[2], System.Globalization.CultureInfo.InvariantCulture);
					continue;
				}
				TGInAppPurchase item = new TGInAppPurchase();
				item.bundle = f[0];
				item.priceText = f[1];
				item.customData.COINPRICE = int.Parse(f[2]);
				item.customData.VirtualPrice = int.Parse(f[3]);
				inApps[item.bundle] = item;
			}
		}
	}

	public TGInAppPurchase GetInApp(string bundle)
	{
		TGInAppPurchase item;
		inApps.TryGetValue(bundle, out item);
		return item;
	}

	public float GetCurrencyAmount(TGInAppsCurrencyName currency)
	{
		float start;
		startingBalances.TryGetValue(currency.ToString(), out start);
		return PlayerPrefs.GetFloat("TGCurrency_" + currency, start);
	}

	public void SetCurrentyAmount(TGInAppsCurrencyName currency, float amount)
	{
		PlayerPrefs.SetFloat("TGCurrency_" + currency, amount);
	}

	public void AddCurrencyAmount(TGInAppsCurrencyName currency, float amount)
	{
		SetCurrentyAmount(currency, GetCurrencyAmount(currency) + amount);
	}

	public void ExpendCurrencyAmount(TGInAppsCurrencyName currency, float amount)
	{
		SetCurrentyAmount(currency, GetCurrencyAmount(currency) - amount);
	}

	// Grants an item the caller has paid for in game currency (or with a rewarded video).
	public void SetPurchasedInApp(TGInAppPurchase item)
	{
		if (onPurchasedInApp != null)
			onPurchasedInApp(item.bundle);
	}

	// No store here: an unpaid bundle is not granted. Only a bundle a test has set paid is
	// confirmed.
	public void StartItemPurchase(string bundle)
	{
		if (!IsPurchased(bundle))
		{
			Debug.Log("TGTools.Billing: purchase of " + bundle + " failed: no store, not paid");
			return;
		}
		if (onPurchasedInApp != null)
			onPurchasedInApp(bundle);
	}

	public void RestorePurchases()
	{
		Debug.Log("TGTools.Billing: restoring " + paid.Count + " paid bundle(s)");
		foreach (string bundle in new List<string>(paid))
		{
			if (onPurchasedInApp != null)
				onPurchasedInApp(bundle);
		}
	}

	public bool IsPurchased(string bundle)
	{
		return paid.Contains(bundle);
	}

	// Stand-in only, for tests: marks a bundle as paid in the store. Nothing in the game calls it.
	public void SetPaidForTest(string bundle)
	{
		paid.Add(bundle);
	}
}
