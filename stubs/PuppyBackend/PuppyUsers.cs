// Stand-in for PuppyBackend, the game's server (a plain stand-in, kept in a file beside the player prefs):
// logging in. The first login makes a user named "Username"; later logins log that stored user in.
using System;
using System.Collections;
using PuppyBackend.Util;
using UnityEngine;

namespace PuppyBackend.Users
{
	public class PuppyUser
	{
		public PuppyUser(string id, string username, int elo)
		{
			Id = id;
			Username = username;
			Elo = elo;
		}

		public string Id { get; private set; }
		public string Username { get; set; }
		public int Elo { get; set; }
	}

	public class PuppyUsers : MonoBehaviour
	{
		static PuppyUser me;
		static string meFile;

		// The logged-in user, or null (also null when the prefs file, and so the server file, has changed).
		public static PuppyUser Me
		{
			get { return me != null && meFile == BackendStore.FilePath ? me : null; }
		}

		// Forgets the logged-in user (as a new run of the program would).
		public static void Logout()
		{
			me = null;
			meFile = null;
		}

		// Logs in; onLogin(true) is called on a later frame, as a server's answer would be.
		public void Login(Action<bool> onLogin)
		{
			BackendStore store = BackendStore.Load();
			PuppyUser user = store.MeId != null ? store.Find(store.MeId) : null;
			if (user == null)
			{
				user = new PuppyUser(Guid.NewGuid().ToString("N").Substring(0, 12), "Username", 1000);
				store.Users.Add(user);
				store.MeId = user.Id;
				store.Save();
				Debug.Log("PuppyBackend: new user " + user.Id);
			}
			StartCoroutine(Answer(user, BackendStore.FilePath, onLogin));
		}

		IEnumerator Answer(PuppyUser user, string file, Action<bool> onLogin)
		{
			yield return null;
			me = user;
			meFile = file;
			if (onLogin != null)
				onLogin(true);
		}
	}
}
