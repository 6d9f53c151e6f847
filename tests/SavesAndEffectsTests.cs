/*
 * Runs whole scenes to check cloud saves and their read-back, sign-in gating of achievements and
 * saves, and the Profile points screen. It also covers the Anims bench's fighters and effects, and
 * pausing or quitting an online search. Match seeds an offline game against Vinnie with the player
 * moving first. TapTiles taps tiles by name, then waits 3 s and returns the printing. The save
 * file is the prefs path with .save added, so each Play.Start gets a save file of its own. Tile
 * taps follow the patterns the game stored in this run, read through Play.Patterns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Cloud saves, achievements, the Profile screen, the Anims bench and its effects, quit and pause.</summary>
public class SavesAndEffectsTests
{
	static readonly string[] Match = { "Mode=Offline", "EnemyCharacterType=Vinnie", "TurnOrder=First" };

	static string SaveFile { get { return PlayerPrefs.FilePath + ".save"; } }

	static string TapTiles(IEnumerable<int> tiles)
	{
		return Play.Type(tiles.Select(t => "tap Tile" + t).Concat(new[] { "wait 3" }).ToArray());
	}

	[Fact]
	public void EndOfMatchSavesProgressToTheCloudAndTheNextStartReadsItBack()
	{
		// The enemy's life field is 2, so one turn of pattern taps wins the match. The 6 s wait
		// lets the end of match save the progress.
		Play.Start("Game", Match.Concat(new[] { "PlayerCharacterType=Dinnamite", "showAds=0", "nextEnemyStats=11,9,2,1,1,0,True,0" }).ToArray());
		string output = Play.Type("wait 0.5") + TapTiles(Patterns()) + Play.Type("wait 6");
		Assert.Contains("File saved", output);
		string[] save = File.ReadAllText(SaveFile).Split('\n');
		// The save is line-based: four pinned lines, then the global statistics, the character's
		// statistics and, on the eighth line, the character's stats string.
		Assert.Equal(new[] { "4", "0", "0", "Dinnamite" }, save.Take(4));
		Assert.Contains("TotalWins:1", save[4]);
		Assert.Equal(PlayerPrefs.GetString("DinnamiteStatistics"), save[5]);
		Assert.Equal(PlayerPrefs.GetString("Dinnamite"), save[7]);

		// With the prefs emptied, the Intro restores ReturningPlayer, the ad setting, the
		// statistics and the stats from the save within 0.2 s.
		PlayerPrefs.DeleteAll();
		Play.Restart("Intro");
		Play.Type("wait 0.2");
		Assert.Equal(1, PlayerPrefs.GetInt("ReturningPlayer"));
		Assert.Equal(0, PlayerPrefs.GetInt("showAds", 1));
		Assert.Contains("TotalWins:1", PlayerPrefs.GetString("GlobalStatistics"));
		Assert.Equal(save[7], PlayerPrefs.GetString("Dinnamite"));
	}

	[Fact]
	public void AnEmptySaveMarksANewPlayerAndAnOlderOneClearsThePrefs()
	{
		Play.Start("Intro", "Difficulty=IronFist");
		Play.Type("wait 0.2");
		// A default of -1 tells an unset ReturningPlayer apart from the 0 written when no save
		// exists.
		Assert.Equal(0, PlayerPrefs.GetInt("ReturningPlayer", -1));

		// This save starts with 3, where the game's own save starts with 4. Reading it clears
		// stored keys such as Difficulty and PlayerCharacterType.
		File.WriteAllText(SaveFile, "3\n0\n50\nVinnie\nTotalWins:9;\n");
		Play.Restart("Intro");
		Play.Type("wait 0.2");
		Assert.False(PlayerPrefs.HasKey("Difficulty"));
		Assert.False(PlayerPrefs.HasKey("PlayerCharacterType"));
	}

	[Fact]
	public void APerfectTurnReportsItsAchievement()
	{
		// Kassandra's patterns take 11 tiles: her MoreTouches gem gives the eleventh touch.
		Play.Start("Game", Match.Concat(new[] { "PlayerCharacterType=Kassandra", "KassandraGems=MoreTouches;1|" }).ToArray());
		Play.Type("wait 4");
		string output = TapTiles(Patterns());
		Assert.Contains("Adding animation: attack_combo3", output);
		Assert.Contains("Play Games: achievement ACHIEVEMENT_ID_PERFECT_ONE_TURN progress 100", output);
		Assert.DoesNotContain("FAIL_ALL", output);
	}

	[Fact]
	public void ATurnOfTenFailedTilesReportsItsAchievement()
	{
		// Ten missed tiles need ten tiles outside the patterns: X-Raptor's are 2, 2 and 2.
		Play.Start("Game", Match.Concat(new[] { "PlayerCharacterType=XRaptor" }).ToArray());
		Play.Type("wait 3");
		List<int> patterns = Patterns();
		string output = TapTiles(Enumerable.Range(0, 16).Where(t => !patterns.Contains(t)));
		Assert.Contains("Play Games: achievement ACHIEVEMENT_ID_FAIL_ALL_ONE_TURN progress 100", output);
		Assert.DoesNotContain("PERFECT_ONE_TURN", output);
	}

	[Fact]
	public void AchievementsAndSavesWaitForSignInAndIncrementalOnesAreIncremented()
	{
		Play.Start("Intro");
		Play.Type("wait 0.2");
		// The signed-out flag is forced after the Intro has run. Each achievement call and the
		// cloud save then only print a skip notice, and no save file appears after a further wait.
		PlayGamesPersistentData.Instance.UserLogged = false;
		string before = Play.Capture(() => {
			SocialFunctions.IncrementAchievement(SocialFunctions.Achievements.perfect_one_turn);
			SocialFunctions.IncrementAchievement(SocialFunctions.Achievements.kill_100_vinnie);
			SocialFunctions.SavePlayerPrefsToCloud();
		}) + Play.Type("wait 0.2");
		Assert.Equal(2, before.Split('\n').Count(l => l.Contains("Trying to register achievement without initializing Play Games. Skipping.")));
		Assert.Contains("Trying to save game file without initializing Play Games. Skipping.", before);
		Assert.DoesNotContain("Play Games: achievement", before);
		Assert.False(File.Exists(SaveFile));

		PlayGamesPersistentData.Instance.UserLogged = true;
		// Signed in again, an incremental achievement reports the step count it was given.
		string after = Play.Capture(() => SocialFunctions.IncrementAchievement(SocialFunctions.Achievements.kill_100_vinnie, 3));
		Assert.Contains("Play Games: achievement ACHIEVEMENT_ID_KILL_100_VINNIE incremented by 3", after);
	}

	[Fact]
	public void ProfileSpreadsTenPointsAndNextSavesThemAndLoadsTheGame()
	{
		Play.Start("Profile", "PlayerCharacterType=Dinnamite", "EnemyCharacterType=Vinnie", "TurnOrder=First");
		// Punch + (5 taps: the fifth is over 6), Kick + (over the total of 10), Punch -, Next with 9 points, Kick +, Next.
		string output = Play.Type("wait 0.1", "tap 1152 547", "tap 1152 547", "tap 1152 547", "tap 1152 547", "tap 1152 547",
			"tap 1152 331", "tap 128 547", "tap 1024 670", "wait 0.2");
		// The final 5, 3, 2 imply a start of 2 on each stat. Punch rises to 6 on four taps and the
		// fifth tap is refused. Kick + would make 11 of 10 and is refused, and Punch - leaves 9.
		Assert.Equal(4, output.Split('\n').Count(l => l == "Sound: add"));
		Assert.Single(output.Split('\n'), l => l == "Sound: sub");
		Assert.Equal("Profile", Application.loadedLevelName);
		// Next with 9 of the 10 points neither loads the game nor saves any points.
		Assert.False(PlayerPrefs.HasKey("p1_pointsPrimary"));

		Play.Type("tap 1152 331", "tap 1024 670", "wait 0.2");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(new[] { 5, 3, 2 }, new[] { "Primary", "Secondary", "Special" }.Select(s => PlayerPrefs.GetInt("p1_points" + s)));
	}

	[Fact]
	public void BenchFightersHitKillAndRunTheirAnimationEvents()
	{
		Play.Start("Anims");
		Animator fighter1 = Find("Fighter1").GetComponent<Animator>(), fighter2 = Find("Fighter2").GetComponent<Animator>();
		Transform camera = Camera.main.transform;
		Play.Type("wait 3.1");
		// The bench gives fighter 1 a speed near 1 but not 1; both fighters are pinned to 1 before
		// the timed checks.
		Assert.InRange(fighter1.speed, 0.9f, 1.1f);
		Assert.NotEqual(1, fighter1.speed);
		fighter1.speed = fighter2.speed = 1;
		string output = Play.Type("click Fighter1 attack1", "wait 0.4");
		Assert.Equal("hit1", fighter2.CurrentState);
		// The hit shakes the camera off its rest point of (0,0,-10); StopShaking restores it a
		// frame later.
		Assert.NotEqual(new Vector3(0, 0, -10), camera.position);
		Camera.main.GetComponent<ShakeEffect>().StopShaking();
		Play.Type("wait 0.1");
		Assert.Equal(new Vector3(0, 0, -10), camera.position);
		Assert.Equal(-2, Find("Pivot1").transform.localPosition.z);
		Assert.True(Find("attack1_hit1").activeSelf);
		Assert.Contains("Wwise event: Play_Hit", output);

		Play.Type("wait 1", "click Fighter1 attack_combo3", "wait 0.4");
		Assert.Equal("hit1", fighter2.CurrentState);
		Assert.NotEqual(new Vector3(0, 0, -10), camera.position);
		// Twenty life remains after the combo's first hit. 1.6 s later fighter 2 is knocked out
		// and frozen in dead1, with an empty life slider.
		Assert.Equal(20, fighter2.GetComponent<PlayerFighter>().LifePoints);
		output = Play.Type("wait 1.6");
		Assert.Equal(new Vector3(0, 0, -10), camera.position);
		Assert.Contains("Playing dead animation", output);
		Assert.Equal("dead1", fighter2.CurrentState);
		Assert.Equal(0, fighter2.speed);
		Assert.Equal(0, Find("Fighter2Life").GetComponent<UISlider>().value);
		Assert.Equal("idle", fighter1.CurrentState);

		output = Play.Type("click Fighter1 win", "wait 1.2", "click Fighter1 walk", "wait 1");
		Assert.Contains("Sound: win", output);
		Assert.True(Find("Effect").activeSelf);
		Assert.Equal(0, fighter1.speed);
		// After the walk, fighter 1's animator is at speed 0 and its pivot at x -1.8; clicking the
		// pivot returns it to idle.
		Assert.Equal(-1.8f, Find("Pivot1").transform.localPosition.x, 3);
		Play.Type("click Pivot1", "wait 0.1");
		Assert.Equal("idle", fighter1.CurrentState);

		// A knockout while hit3 and its walk still play keeps the death pose.
		Play.Start("Anims");
		Play.Type("click Fighter1 attack3", "wait 0.7", "click Fighter1 attack1", "wait 2");
		Assert.Equal("dead1", Find("Fighter2").GetComponent<Animator>().CurrentState);
	}

	[Fact]
	public void BenchEffectsScatterCountDownAndShow()
	{
		Play.Start("Anims");
		Assert.Equal(1000, Find("Cubes").transform.childCount);
		Assert.NotNull(Find("Card(Clone)"));

		Play.Type("click HealthBar 7.5", "click Explosion", "wait 0.5");
		// A health bar value of 7.5 sets the shader's life amount to 0.5. The explosion empties
		// itself into eight root-level pieces, which are gone 2 s later.
		Assert.Equal(0.5f, Find("HealthBar").GetComponent<Renderer>().material.GetFloat("_AmountOfLife"));
		Assert.Equal(0, Find("Explosion").transform.childCount);
		Assert.Equal(8, Engine.SceneObjects.Count(o => o.name == "Piece" && o.transform.parent == null));
		Play.Type("wait 2");
		Assert.Null(Find("Piece"));

		string output = Play.Type("click Remember 2", "wait 1.1");
		// Remember 2 shows 1 after 1.1 s and 0 by 3.6 s, with each of the two countdown sounds
		// played once, in order.
		Assert.Equal("1", Text("RememberSeconds"));
		output += Play.Type("wait 2.5");
		Assert.Equal(new[] { "Wwise event: Play_Menu_Countdown10to2", "Wwise event: Play_Menu_Countdown1" },
			output.Split('\n').Where(l => l.Contains("Countdown")));
		Assert.Equal("0", Text("RememberSeconds"));

		Play.Start("Game", Match.Concat(new[] { "PlayerCharacterType=Dinnamite" }).ToArray());
		Assert.Equal(0.53f, Find("TouchesGlow").transform.localScale.x, 3);
		Play.Start("SearchingMatch", "Mode=Offline", "PlayerCharacterType=Dinnamite");
		UILabel searching = Find("Searching").GetComponent<UILabel>();
		List<string> shown = new List<string>();
		// Sampled every 0.5 s, the searching label gains a dot per step and starts over after
		// three dots.
		for (int i = 0; i < 5; i++) {
			shown.Add(searching.text);
			Play.Type("wait 0.5");
		}
		Assert.Equal(new[] { "Searching", "Searching.", "Searching..", "Searching...", "Searching" }, shown);
	}

	[Fact]
	public void PauseWhileSearchingOnlineLeavesTheRoomForTheIntroAndQuitLeavesIt()
	{
		// A port taken from the system and released names a loopback room for this whole process.
		// The finally block restores the room variable and reachability for later tests.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		Environment.SetEnvironmentVariable("PLAY_GAMES_ROOM", "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port);
		free.Stop();
		try {
			Play.Start("SearchingMatch", "Mode=Online", "PlayerCharacterType=Dinnamite");
			// The connection check every 5 seconds runs on the frame loop: no frame, no change to the scene.
			Application.internetReachability = NetworkReachability.NotReachable;
			Thread.Sleep(5500);
			Assert.Null(Find("NoInternet"));
			Play.Type("wait 0.1");
			Assert.NotNull(Find("NoInternet"));
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			// Back online, pausing during the search leaves the room and returns to the Intro.
			string output = Play.Type("wait 0.3", "pause", "wait 0.3");
			Assert.Contains("Play Games: left the room", output);
			Assert.Equal("Intro", Application.loadedLevelName);

			Play.Start("SearchingMatch", "Mode=Online", "PlayerCharacterType=Dinnamite");
			// Quit leaves the room, as the back button does, and asks the engine to quit.
			output = Play.Type("wait 0.3", "quit");
			Assert.True(Engine.QuitRequested);
			Assert.Contains("User pressed back. Leaving room.", output);
			Assert.Contains("Play Games: left the room", output);
		} finally {
			Environment.SetEnvironmentVariable("PLAY_GAMES_ROOM", null);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
