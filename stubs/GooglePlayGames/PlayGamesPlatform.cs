// Stand-in for Google Play Games (sign-in and game services): the platform. Sign-in succeeds for the local player
// (name from PlayerPrefs "username", else "Player"); achievements, scores, leaderboards and their UIs are printed
// and answered with success; RealTime and SavedGame are the loopback room and the file-kept saved game.
using System;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly LocalUser user = new LocalUser();
		readonly LoopbackRealTimeClient realTime = new LoopbackRealTimeClient();
		readonly ISavedGameClient savedGame = new FileSavedGameClient();

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform()); }
		}

		// Makes this platform Unity's Social.Active.
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }
		public IRealTimeMultiplayerClient RealTime { get { return realTime; } }
		public ISavedGameClient SavedGame { get { return savedGame; } }

		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			Debug.Log("Play Games: achievement " + id + " progress " + progress);
			if (callback != null)
				callback(true);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			Debug.Log("Play Games: achievement " + achievementID + " incremented by " + steps);
			if (callback != null)
				callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Play Games: score " + score + " on leaderboard " + board);
			if (callback != null)
				callback(true);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Play Games: achievements shown");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Play Games: leaderboard shown");
		}

		class LocalUser : ILocalUser
		{
			bool signedIn;

			public bool authenticated { get { return signedIn; } }
			public string userName { get { return PlayerPrefs.GetString("username", "Player"); } }
			public string id { get { return "local:" + userName; } }

			public void Authenticate(Action<bool> callback)
			{
				signedIn = true;
				Debug.Log("Play Games: signed in as " + userName);
				if (callback != null)
					callback(true);
			}
		}
	}
}
