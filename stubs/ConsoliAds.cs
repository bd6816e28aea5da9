// Stand-in for the ConsoliAds ad SDK: no ad is served; it prints which ad would show, and a rewarded video
// counts as watched at once.
using UnityEngine;

public class ConsoliAds
{
	public static readonly ConsoliAds Instance = new ConsoliAds();
	public string productName = "Police Car Mechanic";
	public startLevel callbackIF;

	public string RateUsURL()
	{
		return "market://details?id=com.pelderix.police.automechanic.repair.workshop";
	}

	public void LogScreen(string screen)
	{
		Debug.Log(screen);
	}
}

public static class ConsoliPELDERIXUtills
{
	public static void showAd(int n)
	{
		if (n == 4)
		{
			Engine.Print("ad 4: rewarded video, watched");
			ConsoliAds.Instance.callbackIF.rewardedVideoCompleted();
		}
		else if (!areAdsRemoved())
		{
			Engine.Print("ad " + n + ": interstitial");
		}
	}

	public static void hideBanner()
	{
	}

	public static void removeAds()
	{
		PlayerPrefs.SetInt("adsRemoved", 1);
	}

	public static bool areAdsRemoved()
	{
		return PlayerPrefs.GetInt("adsRemoved", 0) == 1;
	}
}
