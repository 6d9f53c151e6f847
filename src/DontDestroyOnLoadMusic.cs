using UnityEngine;

/// <summary>
/// Keeps the menu's music playing across scene loads. A menu loaded again finds the music already
/// playing and drops its own copy. Destroying this component ends the music: its object goes with it.
/// </summary>
public class DontDestroyOnLoadMusic : MonoBehaviour {

	private static DontDestroyOnLoadMusic instance;

	void Awake () {
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy () {
		if(instance == this)
		{
			instance = null;
		}
		Destroy(gameObject);
	}
}
