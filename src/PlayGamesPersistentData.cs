using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Lives across scenes from the intro on. At the game's start it activates Play Games, signs the
/// player in and then loads the cloud save, before any progress is saved over it.
/// </summary>
public class PlayGamesPersistentData : MonoBehaviour {

	public static PlayGamesPersistentData Instance { get; private set; }

	public bool UserLogged;
	public bool playGamesInitialized;

	void Awake () {
		// Coming back to the intro builds a second one; the first one stays.
		if(Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start () {
		if(Instance != this)
		{
			return;
		}

		PlayGamesPlatform.Activate();
		playGamesInitialized = true;

		Social.localUser.Authenticate((bool success) => {
			Debug.Log("Play Games sign in: " + success);
			UserLogged = success;
			if(success)
			{
				SocialFunctions.LoadPlayerPrefsFromCloud();
			}
		});
	}

	void OnDestroy () {
		if(Instance == this)
		{
			Instance = null;
		}
	}
}
