// Stand-in for the Wwise sound engine (AkSoundEngine): events are printed, nothing is played.
using UnityEngine;

public class AkSoundEngine
{
	static uint lastPlayingId;

	public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
	{
		Debug.Log("Wwise event: " + in_pszEventName);
		return ++lastPlayingId;
	}
}
