// Stand-in for Google Play Games (sign-in and game services): runs the services' callbacks on the frame loop.
// Callbacks are queued from any thread (the room's socket threads too) and run in the Update of a hidden
// object kept across scene loads, which also drops the real-time room when the app pauses.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;

namespace GooglePlayGames
{
	internal class PlayGamesRunner : MonoBehaviour
	{
		static readonly Queue<Action> queue = new Queue<Action>();
		static PlayGamesRunner runner;
		static bool hadRunner;

		// Call from the main thread before posting, so a runner exists to drain the queue.
		internal static void Ensure()
		{
			if (runner != null && IsLive(runner.gameObject))
				return;
			if (hadRunner)
			{
				// The engine was reset (everything destroyed): what was queued belongs to the old run.
				lock (queue)
					queue.Clear();
			}
			GameObject go = new GameObject("PlayGamesPlatform");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PlayGamesRunner>();
			hadRunner = true;
		}

		// Whether the object is still in the scene (not destroyed, e.g. by the engine's reset between tests).
		static bool IsLive(GameObject go)
		{
			foreach (GameObject live in Engine.SceneObjects)
				if (live == go)
					return true;
			return false;
		}

		internal static void Post(Action action)
		{
			lock (queue)
				queue.Enqueue(action);
		}

		void OnApplicationPause(bool paused)
		{
			LoopbackRealTimeClient realTime = PlayGamesPlatform.Instance.RealTime as LoopbackRealTimeClient;
			if (paused && realTime != null)
				realTime.Drop();
		}

		void Update()
		{
			int count;
			lock (queue)
				count = queue.Count;
			// Only what was queued before this frame's turn; callbacks queued meanwhile wait for the next frame.
			for (int i = 0; i < count; i++)
			{
				Action action;
				lock (queue)
				{
					if (queue.Count == 0)
						return;
					action = queue.Dequeue();
				}
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
