/*
 * Keeps its object across scene loads and, when the application quits, leaves the Play Games
 * real-time room and destroys the online listener, logging any exception instead of letting it
 * escape.
 */
using UnityEngine;
using GooglePlayGames;

public class OnQuitActions : MonoBehaviour {
		
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);
	}

	void OnApplicationPause () {
	}

	/// <summary>
	/// wehen press backbutton
	/// </summary>
	void OnApplicationQuit() {
		try {
			RemovePlayerSearchingInServer ();
		}catch(System.Exception e) {
			Debug.LogError(e.Message);
		}
	}

	public void RemovePlayerSearchingInServer() {
		Debug.Log ("User pressed back. Leaving room.");
		PlayGamesPlatform.Instance.RealTime.LeaveRoom ();
		GooglePlayOnlineListener.Instance.Destroy ();
	}
}
