// Stand-in for the Chartboost ads SDK (ChartboostSDK): no ad is ever loaded. showInterstitial prints and, later on
// the frame loop, reports didFailToLoadInterstitial (Internal), as the SDK reports a failed load later.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError
	{
		Internal
	}

	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class Chartboost : MonoBehaviour
	{
#pragma warning disable 67 // never raised: no ad is ever shown
		public static event Action<CBLocation> didDisplayInterstitial;
#pragma warning restore 67
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static bool hasInterstitial(CBLocation location)
		{
			return false;
		}

		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("Chartboost: no interstitial to show at " + (location != null ? location.ToString() : "null"));
			Engine.Post(() => Engine.Raise(didFailToLoadInterstitial, h => h(location, CBImpressionError.Internal)));
		}
	}
}
