using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Online matches: the game in this process against a second game (Play.dll beside the tests, its own prefs)
/// in the Play Games stand-in's loopback room, both confirming a character and searching.
/// </summary>
public class OnlineTests
{
	/// <summary>Both games on a room of their own: the peer on Kassandra (stats saved by its Confirm), this one on Dinnamite with these stats.</summary>
	sealed class Match : IDisposable
	{
		readonly Process peer;
		readonly StringBuilder peerOutput = new StringBuilder();
		readonly string roomBefore = Environment.GetEnvironmentVariable("PLAY_GAMES_ROOM");
		public readonly string PeerPrefs = Path.Combine(Path.GetTempPath(), "online-peer-" + Guid.NewGuid().ToString("N") + ".txt");
		public readonly StringBuilder Output = new StringBuilder();

		public Match(string stats, params string[] prefs)
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string room = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Environment.SetEnvironmentVariable("PLAY_GAMES_ROOM", room);
			File.WriteAllText(PeerPrefs, "Mode\tstring\tOnline\nPlayerCharacterType\tstring\tKassandra\n");
			ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") {
				RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory };
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Play.dll"));
			start.ArgumentList.Add("CharacterSelector");
			start.Environment["PLAYER_PREFS"] = PeerPrefs;
			start.Environment["PLAY_GAMES_ROOM"] = room;
			peer = Process.Start(start);
			peer.OutputDataReceived += (s, e) => { lock (peerOutput) peerOutput.AppendLine(e.Data); };
			peer.BeginOutputReadLine();
			Peer("click Confirm");
			Play.Start("CharacterSelector", new[] { "Mode=Online", "PlayerCharacterType=Dinnamite", "Dinnamite=" + stats }.Concat(prefs).ToArray());
			Output.Append(Play.Type("click Confirm"));
		}

		public string PeerOutput { get { lock (peerOutput) return peerOutput.ToString(); } }

		public string PeerPref(string key)
		{
			string line = File.ReadAllLines(PeerPrefs).FirstOrDefault(l => l.StartsWith(key + "\t"));
			return line == null ? null : line.Split('\t')[2];
		}

		public void Peer(params string[] commands)
		{
			foreach (string command in commands)
				peer.StandardInput.WriteLine(command);
		}

		/// <summary>Runs both games a quarter second at a time (wall clock) until done holds.</summary>
		public void Until(Func<bool> done, double seconds)
		{
			Stopwatch clock = Stopwatch.StartNew();
			while (!done()) {
				Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out; this game printed:\n" + Output + "\nthe peer printed:\n" + PeerOutput);
				Stopwatch step = Stopwatch.StartNew();
				Peer("wait 0.25");
				Output.Append(Play.Type("wait 0.25"));
				int left = 250 - (int)step.ElapsedMilliseconds;
				if (left > 0)
					Thread.Sleep(left);
			}
		}

		public void Dispose()
		{
			try {
				peer.Kill();
				peer.WaitForExit(5000);
			} catch (InvalidOperationException) {
			}
			peer.Dispose();
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
			Environment.SetEnvironmentVariable("PLAY_GAMES_ROOM", roomBefore);
			File.Delete(PeerPrefs);
		}
	}

	[Fact]
	public void TwoGamesExchangeFightersDrawTurnsAndPlayToAKnockout()
	{
		// Three losses stored on an earlier day: the first match of this day counts from zero.
		using (Match match = new Match("80,10,40,1,1,0,True,0", "OnlineMatchesLost=3")) {
			// The search: each side shows the other's fighter, name and level and stores its stats.
			match.Until(() => Application.loadedLevelName == "SearchingMatch" && Text("EnemyName") == "Kassandra", 10);
			Assert.Equal("Level 1", Text("EnemyLevel"));
			Assert.Equal("Kassandra", PlayerPrefs.GetString("EnemyCharacterType"));
			Assert.Equal("9,10,42,1,1,0,True,0", PlayerPrefs.GetString("nextEnemyStats"));
			match.Until(() => Application.loadedLevelName == "Game", 8);
			Assert.Equal("Dinnamite", match.PeerPref("EnemyCharacterType"));
			Assert.Equal("80,10,40,1,1,0,True,0", match.PeerPref("nextEnemyStats"));
			Assert.Contains(PlayerPrefs.GetString("TurnOrder"), new[] { "First", "Second" });
			Assert.NotEqual(PlayerPrefs.GetString("TurnOrder"), match.PeerPref("TurnOrder"));

			// The peer taps its grid blindly (an attack if it is first, a failed defense otherwise): it cannot knock out 20 life.
			Stopwatch loaded = Stopwatch.StartNew();
			match.Until(() => loaded.Elapsed.TotalSeconds > 1, 3);
			match.Peer(new[] { 510, 597, 683, 770 }.SelectMany(x => new[] { 382, 295, 209, 122 }.Select(y => "tap " + x + " " + y)).ToArray());
			Variables v = UnityEngine.Object.FindObjectOfType<Variables>();
			match.Until(() => v.playing && v.showingBattleGrid && UnityEngine.Object.FindObjectOfType<GameControl>().touchCounter == 10, 15);
			// The primary pattern, the free tiles, three of the five special ones: attack1 only, 3 + 80 / 2 damage.
			List<int> primary = Patterns("Primary");
			IEnumerable<int> taps = primary.Concat(Enumerable.Range(0, 16).Except(Patterns())).Concat(Patterns("Special").Take(3));
			match.Output.Append(Play.Type(taps.Select(t => "tap Tile" + t).ToArray()));

			match.Until(() => Application.loadedLevelName == "EndOfMatch" && Find("Next") != null, 15);
			match.Until(() => match.PeerOutput.Contains("Play Games: score 25"), 8);
			Assert.Contains("Attack received: attack1||||3|0|0" + Environment.NewLine, match.PeerOutput, StringComparison.Ordinal);
			Assert.Equal("Win", PlayerPrefs.GetString("Match_Result"));
			Assert.Equal(1, PlayerPrefs.GetInt("OnlineMatchesWon"));
			Assert.Equal(0, PlayerPrefs.GetInt("OnlineMatchesLost"));
			Assert.Contains("Play Games: score 100 on leaderboard", match.Output.ToString());
			Assert.False(PlayGamesPlatform.Instance.RealTime.IsRoomConnected());
			Assert.Equal("Lose", match.PeerPref("Match_Result"));
			Assert.Equal("1", match.PeerPref("OnlineMatchesLost"));
		}
	}

	[Fact]
	public void MalformedMessagesAreIgnoredAndAPausedPlayerLosesToTheOther()
	{
		using (Match match = new Match("10,10,40,1,1,0,True,0")) {
			match.Until(() => Application.loadedLevelName == "Game", 12);
			GooglePlayOnlineListener listener = GooglePlayOnlineListener.Instance;
			listener.SendMessage(GooglePlayOnlineListener.messageType.character, new byte[] { 99, 9, 9, 9, 9, 9, 9 });
			listener.SendMessage(GooglePlayOnlineListener.messageType.character, new byte[] { 0, 9 });
			listener.SendMessage(GooglePlayOnlineListener.messageType.attack, "attack1");
			listener.SendMessage(GooglePlayOnlineListener.messageType.defense, new byte[] { 1 });
			match.Until(() => match.PeerOutput.Contains("Ignoring malformed attack: attack1"), 3);
			Assert.Equal(2, match.PeerOutput.Split("Ignoring malformed character data").Length - 1);
			Assert.Equal("Dinnamite", match.PeerPref("EnemyCharacterType"));

			// The room is left (OnLeftRoom) as the app pauses, in one frame: the loss is counted and reported once.
			match.Output.Append(Play.Capture(listener.OnLeftRoom));
			match.Output.Append(Play.Type("pause"));
			Assert.Equal("You left the match", Text("OnlineNoticeText"));
			match.Until(() => match.PeerOutput.Contains("Enemy left match. Calling win screen"), 3);
			match.Peer("show");
			match.Until(() => match.PeerOutput.Contains("OnlineNoticeText \"Your opponent left the match\""), 2);
			match.Until(() => Application.loadedLevelName == "EndOfMatch" && match.PeerOutput.Contains("Play Games: score 100"), 8);
			Assert.Equal("Lose", PlayerPrefs.GetString("Match_Result"));
			Assert.Equal(1, PlayerPrefs.GetInt("OnlineMatchesLost"));
			Assert.Single(match.Output.ToString().Split('\n'), l => l.StartsWith("Play Games: score"));
			Assert.Equal("Win", match.PeerPref("Match_Result"));
		}
	}
}
