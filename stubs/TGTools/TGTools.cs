// Stand-in for TGTools, the maker's platform kit: mobile only with GAME_MOBILE=1 (the phone build), pause by time scale, mute by the listener volume, scene loading, and the billing, ads and social objects below.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class TGTools
{
	public static TGBilling Billing = new TGBilling();
	public static TGAds Ads = new TGAds();
	public static TGSocial Social = new TGSocial();

	public static bool isMobilePlatform()
	{
		return System.Environment.GetEnvironmentVariable("GAME_MOBILE") == "1";
	}

	public static void PauseGame(bool pause)
	{
		Time.timeScale = pause ? 0f : 1f;
	}

	public static void MuteAudio(bool mute)
	{
		AudioListener.volume = mute ? 0f : 1f;
	}

	public static void LoadScene(string scene)
	{
		SceneManager.LoadScene(scene);
	}
}
