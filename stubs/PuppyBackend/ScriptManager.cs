// Stand-in for PuppyBackend, the game's server (a plain stand-in, kept in a file beside the player prefs):
// server scripts. "RankingTop" answers the stored users as `name-separator-elo`, best first; "AddMessageAction"
// stores the message; any other script is printed and answered with success. Answers come at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using PuppyBackend.Users;
using UnityEngine;

namespace PuppyBackend.Util
{
	public class ScriptManager : MonoBehaviour
	{
		public void RunScript(string scriptName, object[] parameters, Action<object> onSuccess, Action<object> onError)
		{
			BackendStore store = BackendStore.Load();
			object answer = null;
			switch (scriptName)
			{
				case "RankingTop":
					List<PuppyUser> users = new List<PuppyUser>(store.Users);
					users.Sort((a, b) => a.Elo != b.Elo ? b.Elo.CompareTo(a.Elo) : string.CompareOrdinal(a.Username, b.Username));
					string[] ranking = new string[users.Count];
					for (int i = 0; i < users.Count; i++)
						ranking[i] = users[i].Username + "-separator-" + users[i].Elo.ToString(CultureInfo.InvariantCulture);
					answer = ranking;
					break;
				case "AddMessageAction":
					object[] args = parameters != null && parameters.Length > 0 ? parameters[0] as object[] : null;
					PuppySharedData.MessageAction action = args != null && args.Length > 0 ? args[0] as PuppySharedData.MessageAction : null;
					if (action == null)
					{
						Debug.Log("PuppyBackend: script AddMessageAction without a message");
						if (onError != null)
							onError("no message");
						return;
					}
					int matchId = args.Length > 1 && args[1] is int ? (int)args[1] : action.MatchId;
					store.Messages.Add(matchId.ToString(CultureInfo.InvariantCulture) + "\t" + action.Message.ToString(CultureInfo.InvariantCulture));
					store.Save();
					Debug.Log("PuppyBackend: script AddMessageAction: message " + action.Message + " in match " + matchId);
					break;
				default:
					Debug.Log("PuppyBackend: script " + scriptName);
					break;
			}
			if (onSuccess != null)
				onSuccess(answer);
		}
	}
}
