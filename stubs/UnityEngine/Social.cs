// Stand-in for Unity's engine (UnityEngine): Social, forwarding to the active ISocialPlatform (the Play Games stand-in
// sets Social.Active in PlayGamesPlatform.Activate); before that, a local platform that prints and fails sign-in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string id, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static ISocialPlatform active;

		public static ISocialPlatform Active { get { return active ?? (active = new LocalPlatform()); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

		sealed class LocalPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			/// <summary>
			/// Sign-in fails here and the callback gets false; Unity's own local platform marks its
			/// user authenticated and answers true.
			/// </summary>
			public void Authenticate(Action<bool> callback) { Console.Out.WriteLine("Social: no platform, sign-in failed"); if (callback != null) callback(false); }
			public void ReportProgress(string id, double progress, Action<bool> callback) { Console.Out.WriteLine("Social: progress " + id + " " + progress + " (not signed in)"); if (callback != null) callback(false); }
			public void ReportScore(long score, string board, Action<bool> callback) { Console.Out.WriteLine("Social: score " + score + " on " + board + " (not signed in)"); if (callback != null) callback(false); }
			public void ShowAchievementsUI() { Console.Out.WriteLine("Social: achievements UI (not signed in)"); }
		}
	}
}
