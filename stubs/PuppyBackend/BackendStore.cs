// Stand-in for PuppyBackend, the game's server (a plain stand-in): the server's data, kept in a text file beside
// the player prefs file (`<prefs file>.backend`, prefs file from env PLAYER_PREFS, default playerprefs.txt).
// Lines: `me <tab> id` (the user this device logs in as), `user <tab> id <tab> elo <tab> name`,
// `message <tab> matchId <tab> message`.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PuppyBackend.Users;

namespace PuppyBackend.Util
{
	internal class BackendStore
	{
		public string MeId;
		public List<PuppyUser> Users = new List<PuppyUser>();
		public List<string> Messages = new List<string>();

		public static string FilePath
		{
			get
			{
				return UnityEngine.PlayerPrefs.FilePath + ".backend";
			}
		}

		public static BackendStore Load()
		{
			BackendStore store = new BackendStore();
			string path = FilePath;
			if (!File.Exists(path))
				return store;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts[0] == "me" && parts.Length >= 2)
					store.MeId = parts[1];
				else if (parts[0] == "user" && parts.Length >= 4)
				{
					int elo;
					int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out elo);
					store.Users.Add(new PuppyUser(parts[1], string.Join("\t", parts, 3, parts.Length - 3), elo));
				}
				else if (parts[0] == "message" && parts.Length >= 3)
					store.Messages.Add(parts[1] + "\t" + parts[2]);
			}
			return store;
		}

		public void Save()
		{
			List<string> lines = new List<string>();
			if (MeId != null)
				lines.Add("me\t" + MeId);
			foreach (PuppyUser user in Users)
				lines.Add("user\t" + user.Id + "\t" + user.Elo.ToString(CultureInfo.InvariantCulture) + "\t" + Clean(user.Username));
			foreach (string message in Messages)
				lines.Add("message\t" + message);
			File.WriteAllLines(FilePath, lines.ToArray());
		}

		public PuppyUser Find(string id)
		{
			return Users.Find(u => u.Id == id);
		}

		static string Clean(string text)
		{
			return (text ?? string.Empty).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
		}
	}
}
