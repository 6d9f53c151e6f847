using UnityEngine;

/// <summary>
/// The experience panel of the end-of-match screen. Nothing calls it yet; the interstitial
/// controller only keeps a reference to it.
/// </summary>
public class ExperienceManagerEndOfMatch : MonoBehaviour {
}
