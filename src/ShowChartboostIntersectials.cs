/*
 * Shows a Chartboost interstitial when the "showAds" preference is 1, which is the default;
 * otherwise it goes straight to the ended handler. The handler runs at once when no interstitial
 * is cached, or later through the display and load-failure events. It reveals the next-combat
 * button after a win or in Online mode, then unsubscribes from both events.
 */
using UnityEngine;
using System;

public class ShowChartboostIntersectials : MonoBehaviour {
	
	public GameObject nextCombatButton;
	public ExperienceManagerEndOfMatch experienceManager;

	// Use this for initialization
	void Start () {
		int showAds = PlayerPrefs.GetInt ("showAds", 1);
		
		if (showAds == 1) {
			//CB Ads
			ChartboostSDK.Chartboost.showInterstitial (ChartboostSDK.CBLocation.Default);
			
			// When nothing is cached, the handler runs here, before the two subscriptions below,
			// so a later event can run it a second time.
			if (!ChartboostSDK.Chartboost.hasInterstitial (ChartboostSDK.CBLocation.Default)) {
				interstitialEnded (null, ChartboostSDK.CBImpressionError.Internal);
			}
			
			ChartboostSDK.Chartboost.didFailToLoadInterstitial += interstitialEnded;
			ChartboostSDK.Chartboost.didDisplayInterstitial += interstitialEnded;
		} else {
			interstitialEnded (null, ChartboostSDK.CBImpressionError.Internal);
		}
	}

	/// <summary>
	/// This overload takes only a location and forwards it with Internal as the error.
	/// </summary>
	void interstitialEnded(ChartboostSDK.CBLocation location) {
		interstitialEnded (location, ChartboostSDK.CBImpressionError.Internal);
	}

	void interstitialEnded(ChartboostSDK.CBLocation location = null, ChartboostSDK.CBImpressionError error = ChartboostSDK.CBImpressionError.Internal) {

		//Win -> you can keep playing
		if (PlayerPrefs.GetString ("Match_Result", "Loose").Equals ("Win") || PlayerPrefs.GetString ("Mode", "Offline") == "Online") {
			nextCombatButton.SetActive(true);
		}
		
		ChartboostSDK.Chartboost.didFailToLoadInterstitial -= interstitialEnded;
		ChartboostSDK.Chartboost.didDisplayInterstitial -= interstitialEnded;
	}
}
