// Stand-in for TGTools' ads (the maker's platform kit): there is no ad to show, so a rewarded video never completes.
using System;
using UnityEngine;

public class TGAds
{
	public event Action onRewardedCompleted;

	public void ShowRewarded()
	{
		Debug.Log("TGTools.Ads: no ad");
	}
}
