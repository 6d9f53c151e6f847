/*
 * Adds user, data and script components to its own object, logs in on Start when there is no
 * current user, and keeps the object across scene loads. After a successful login, the register
 * panel opens when the server username is empty, is "Username", or differs from the locally saved
 * name compared in lower case; a matching name goes on to load fighters. A failed login calls
 * login again and shows the reconnect panel. UpdateUsername sets the typed name and an Elo of 1000
 * on the current user and saves it to the "Users" entity.
 */
using UnityEngine;
using System;

using PuppyBackend.Data;
using PuppyBackend.Users;
using PuppyBackend.Util;

public class DataLoader : MonoBehaviour {

	public bool showingRegister;

	private PuppyUsers _puppyUsers;
	private PuppyData _puppyData;
	private ScriptManager _scriptManager;

	public UIPanel RegisterPanel;
	public GameObject ReconnectPanel;

	private string _username;
	
	void Awake() {
		_puppyUsers = gameObject.AddComponent<PuppyUsers> ();
		_puppyData = gameObject.AddComponent<PuppyData> ();
		_scriptManager = gameObject.AddComponent<ScriptManager> ();
	}
	
	void Start () {

		showingRegister = false;
		_username = "username";

		if (PuppyUsers.Me == null) {
			RegisterOrLogin();
		}
		else {
			ReconnectPanel.SetActive(false);
		}

		DontDestroyOnLoad (gameObject);
	}

	public void UpdateUsername(string username) {
		// The name is stored in lower case on the server but saved locally as typed. The later
		// Equals check lower-cases the local one too.
		PuppyUsers.Me.Username = username.ToLower();
		// Every call sets Elo to 1000, including a rename of a user who already has a name.
		PuppyUsers.Me.Elo = 1000;
		PlayerPrefs.SetString ("username", username);

		// The success callback clears showingRegister and saves the name again; the failure
		// callback does nothing.
		_puppyData.UpdateEntity (PuppyUsers.Me, "Users",
		                         delegate(object success) {
			showingRegister = false;
			PlayerPrefs.SetString("username", username);
		},
		                         delegate(System.Object response) {
			
		});

		// The panel closes at once, without waiting for the server's reply.
		RegisterPanel.gameObject.SetActive (false);
	}

	public void RegisterOrLogin() {
		_puppyUsers.Login(OnLogin);
	}

	private void OnLogin(bool success) {
		if (success) {
			Debug.Log ("login success");
			ReconnectPanel.SetActive(false);
			
			if (PuppyUsers.Me.Username.Equals (string.Empty) || PuppyUsers.Me.Username.Equals ("Username")) {
				RegisterPanel.gameObject.SetActive (true);
			}else {
				// The saved name is lower-cased to match the server copy; for example, a saved
				// "Player1" matches a server "player1".
				if(PlayerPrefs.GetString ("username", string.Empty).ToLower ().Equals (PuppyUsers.Me.Username)) {
					Debug.Log ("User Id: " + PuppyUsers.Me.Id);
					
					LoadInitialFighters();
				} else {
					RegisterPanel.gameObject.SetActive (true);
				}
			}
		} else {
			Debug.Log ("login caca");
			
			// Each failure requests another login before showing the reconnect panel, so failures
			// repeat this path.
			RegisterOrLogin();
			ReconnectPanel.SetActive(true);
		}
	}

	void LoadInitialFighters () {
	}
}
