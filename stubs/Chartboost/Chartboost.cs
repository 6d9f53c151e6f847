// Stand-in for the Chartboost ads SDK (ChartboostSDK): no ad is ever loaded. showInterstitial prints and, on the
// next frame, reports didFailToLoadInterstitial (Internal), as the SDK reports a failed load later.
using System;
using System.Collections.Generic;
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

		static Chartboost runner;
		static readonly List<CBLocation> failedLoads = new List<CBLocation>();

		public static bool hasInterstitial(CBLocation location)
		{
			return false;
		}

		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("Chartboost: no interstitial to show at " + (location != null ? location.ToString() : "null"));
			failedLoads.Add(location);
			if (runner == null || !IsLive(runner.gameObject))
			{
				GameObject go = new GameObject("Chartboost");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<Chartboost>();
			}
		}

		// Whether the object is still in the scene (not destroyed, e.g. by the engine's reset between tests).
		static bool IsLive(GameObject go)
		{
			foreach (GameObject live in Engine.SceneObjects)
				if (live == go)
					return true;
			return false;
		}

		void Update()
		{
			if (failedLoads.Count == 0)
				return;
			CBLocation[] locations = failedLoads.ToArray();
			failedLoads.Clear();
			foreach (CBLocation location in locations)
				RaiseFailedLoad(location);
		}

		// Calls each handler by itself: one that fails (e.g. on a screen already destroyed) is logged and the others still run.
		static void RaiseFailedLoad(CBLocation location)
		{
			if (didFailToLoadInterstitial == null)
				return;
			foreach (Delegate handler in didFailToLoadInterstitial.GetInvocationList())
			{
				try
				{
					((Action<CBLocation, CBImpressionError>)handler)(location, CBImpressionError.Internal);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
