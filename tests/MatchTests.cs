/*
 * Drives whole matches through the host as a player would: each test starts a scene on a fresh
 * PlayerPrefs file with chosen prefs, types commands such as "wait", "tap" and "click", then reads
 * labels, components and the prefs the game wrote. Tap turns the stored tile patterns of the turn
 * under way into tap commands, so tests follow whatever patterns the game drew and hard-code no
 * tiles. The tests share static state (PlayerPrefs, Input, the current culture), so each one
 * restores what it changes.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using Puppycode.Util;
using UnityEngine;
using Xunit;
using static Play;
using CharacterType = CharacterTypeToPrefab.CharacterType;

/// <summary>
/// Story, survival and bonus matches against the computer, typed into the host: the search, the match, the gems,
/// survival, the bonus stage and the end of the match.
/// </summary>
public class MatchTests
{
	/// <summary>
	/// The fighter component sits below the named pivot object, hence the search of the children.
	/// </summary>
	static PlayerFighter Fighter(string pivot)
	{
		return Find(pivot).GetComponentInChildren<PlayerFighter>();
	}

	/// <summary>Taps the tiles of these stored patterns, in turn.</summary>
	static string Tap(params string[] kinds)
	{
		// Patterns reads the prefs as they are when Tap is called, so the tiles belong to the turn
		// under way; it throws if that turn's patterns have not been stored yet.
		return Play.Type(Patterns(kinds).Select(t => "tap Tile" + t).ToArray());
	}

	[Fact]
	public void StorySearchShowsBothFightersDrawsAnUnfoughtOpponentAndLoadsTheGame()
	{
		// The stats strings are comma fields whose fourth field is the level, as the "Level 3"
		// label checks; enemiesWon starts with a comma and the search appends "," plus the drawn
		// enemy.
		Play.Start("SearchingMatch", "PlayerCharacterType=Vinnie", "Vinnie=11,9,40,3,1,0,True,0", "Mode=Offline", "enemiesWon=,Kassandra");
		Assert.Equal("Vinnie", Text("PlayerName"));
		Assert.Equal("Level 3", Text("PlayerLevel"));
		CharacterType enemy = PuppyPlayerPrefs.Deserialize<CharacterType>("EnemyCharacterType");
		// The draw must skip the player's own character, the already beaten Kassandra, and the
		// boss and bonus entries.
		Assert.DoesNotContain(enemy, new[] { CharacterType.Vinnie, CharacterType.Kassandra, CharacterType.Moolk, CharacterType.Bonus });
		Assert.Equal(",Kassandra," + enemy, PlayerPrefs.GetString("enemiesWon"));
		Character prefab = Prefabs.Characters[enemy].GetComponent<Character>();
		Assert.Equal(prefab.characterName, Text("EnemyName"));
		Assert.Equal("Level 2", Text("EnemyLevel"));
		// Level 2: two points drawn on attack, defense or life.
		float[] stats = PlayerPrefs.GetString("nextEnemyStats").Split(',').Take(4).Select(float.Parse).ToArray();
		// The fourth field of nextEnemyStats is the enemy's level.
		Assert.Equal(2, stats[3]);
		Assert.Equal(prefab.Attack + prefab.Defense + prefab.Life + 2, stats[0] + stats[1] + stats[2]);

		Play.Type("wait 3");
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("Offline", ",Vinnie,Kassandra,XRaptor", "Bonus", 1, "Bonus")]
	[InlineData("Offline", ",Vinnie,Kassandra,XRaptor,Bonus,Fightonator", "Moolk", 5, "Game")]
	// With every candidate fought, HasAvailableMatch answers Void and the boss comes (it used to hang).
	[InlineData("Offline", ",Vinnie,Kassandra,XRaptor,Bonus,Fightonator,Moolk", "Moolk", 6, "Game")]
	[InlineData("Survival", ",Vinnie,Kassandra,XRaptor,Bonus,Fightonator,Moolk", "", 7, "Game")]
	public void SearchesLeadToTheBonusThenMoolkAndSurvivalDrawsAtRandomAtFightsPlusOne(string mode, string won, string expected, int level, string scene)
	{
		// Vinnie is stored as the enemy beforehand, so the Survival row, which excludes Vinnie,
		// proves the search drew a new enemy.
		Play.Start("SearchingMatch", "PlayerCharacterType=Dinnamite", "Mode=" + mode, "enemiesWon=" + won, "EnemyCharacterType=Vinnie");
		CharacterType enemy = PuppyPlayerPrefs.Deserialize<CharacterType>("EnemyCharacterType");
		if (expected != "")
			Assert.Equal(expected, enemy.ToString());
		else
			Assert.DoesNotContain(enemy, new[] { CharacterType.Vinnie, CharacterType.Moolk, CharacterType.Bonus });
		// In the Survival row six names are listed and level 7 is expected.
		Assert.Equal(level.ToString(), PlayerPrefs.GetString("nextEnemyStats").Split(',')[3]);
		Play.Type("wait 3");
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void SearchWithoutASavedCharacterLoadsTheCharacterSelector()
	{
		Play.Start("SearchingMatch", "Mode=Offline");
		Play.Type("wait 0.1");
		Assert.Equal("CharacterSelector", Application.loadedLevelName);
	}

	[Fact]
	public void AMessageClickedInAMatchIsSentWithItsLabelsMatch()
	{
		Play.Start("Game", "Mode=Offline", "PlayerCharacterType=Dinnamite", "EnemyCharacterType=Vinnie", "TurnOrder=First");
		Find("MessageThanks").GetComponent<MessageLabel>().MatchId = 7;
		Assert.Contains("PuppyBackend: script AddMessageAction: message 0 in match 7", Play.Type("click MessageThanks"));
	}

	[Fact]
	public void AttackTurnFlipsTilesDamagesTheEnemyThroughTheClipThenTheDefenseAndTheEnemyTurnFollow()
	{
		Play.Start("Game", "PlayerCharacterType=Dinnamite", "EnemyCharacterType=Kassandra", "Mode=Offline");
		Play.Type("wait 3");
		Assert.Equal("10/10", Text("Touches"));
		Assert.Equal("30", Text("Timer"));

		Tap("Primary", "Secondary");
		Assert.Equal("Icono_Primary", Find("Tile" + Patterns("Primary")[0]).GetComponent<Animator>().CurrentState);
		Assert.Equal(" +1 Attack\n +1 Combo", Text("Feedback"));
		// The first tile of the 16 that lies in none of the three patterns, so tapping it is a
		// miss.
		int miss = Enumerable.Range(0, 16).Except(Patterns()).First();
		Play.Type("tap Tile" + miss);
		Assert.Equal("Icono_Error", Find("Tile" + miss).GetComponent<Animator>().CurrentState);
		Tap("Special");
		Assert.Equal("0/10", Text("Touches"));

		PlayerFighter enemy = Fighter("EnemyPivot");
		Play.Type("wait 1.5");
		Assert.Equal(21, enemy.LifePoints);
		// The attack clip's event lands 3 + 4 + 1 for the combo + Attack 10 × 0.5 (the enemy has no defense yet).
		Play.Type("wait 1.5");
		Assert.Equal(21 - 13, enemy.LifePoints);
		Assert.Equal("DEF", Text("Touches"));

		// Four taps on the target's centre: (2 + 0.5 × Defense 10) × 4 absorbs the enemy's attack, each tap told once.
		int hits = 0;
		// The handler is attached after the match has started, so it counts only the four taps
		// below.
		Find("MatchOffline").GetComponent<MatchControllerFunctions>().OnDefenseHit += distance => hits++;
		Play.Type("tap DefenseTarget", "tap DefenseTarget", "tap DefenseTarget", "tap DefenseTarget", "wait 2.5");
		Assert.Equal(4, hits);
		// The enemy's damage is taken from the defense; the rest stays until the player's turn.
		Assert.Equal(28 - Find("MatchData").GetComponent<Variables>().totalDamage, Fighter("PlayerPivot").DefenseValue);
		Play.Type("wait 5.5");
		Assert.Equal(20, Fighter("PlayerPivot").LifePoints);
		Assert.Equal(0, Fighter("PlayerPivot").DefenseValue);
		Assert.Equal("10/10", Text("Touches"));
		Assert.Contains("DefenseCompletedCount:1", PlayerPrefs.GetString("DinnamiteStatistics"));
	}

	[Theory]
	[InlineData("Primary", "Secondary", "Special")]
	[InlineData("Special", "Primary", "Secondary")]
	[InlineData("Secondary", "Special", "Primary")]
	public void CompletedPatternsShowAttackThenComboThenPerfect(string first, string second, string last)
	{
		// MoreTouchesGem's two touches make the third pattern reachable.
		Play.Start("Game", "PlayerCharacterType=Dinnamite", "EnemyCharacterType=Kassandra", "Mode=Offline", "DinnamiteGems=MoreTouches;2|");
		// The three-second wait lets the match start before the board is read or tapped.
		Play.Type("wait 3");
		Tap(first);
		Assert.Equal(" +1 Attack", Text("Feedback"));
		Tap(second);
		Assert.Equal(" +1 Attack\n +1 Combo", Text("Feedback"));
		Tap(last);
		Assert.Equal("Perfect!", Text("Feedback"));
		Assert.Contains("TripleComboCounter:1", PlayerPrefs.GetString("DinnamiteStatistics"));
	}

	[Theory]
	[InlineData("", 36, "10", "10,10,40,3,1,14,True,0", "")]
	// The reward gem adds to the win's XP.
	[InlineData("RewardBonusXP;5|", 41, "10", "10,10,40,3,1,19,True,0", "")]
	// A culture that writes decimals with a comma reads and saves the same fields.
	[InlineData("", 36, "10.5", "10.5,10,40,3,1,14,True,0", "de-DE")]
	public void WinAddsXpByDifficultyAndLevelGapAndLevelsUpPastTheThreshold(string gems, int xp, string attack, string saved, string culture)
	{
		// CurrentCulture is changed for the de-DE row and put back in the finally block so later
		// tests parse numbers as before.
		CultureInfo before = CultureInfo.CurrentCulture;
		try {
			if (culture != "")
				CultureInfo.CurrentCulture = new CultureInfo(culture);
			// The player starts at level 2 with 40 XP against a level-4 enemy; the attack field is
			// "10.5" in the culture row.
			Play.Start("Game", "PlayerCharacterType=Dinnamite", "Dinnamite=" + attack + ",10,40,2,1,40,True,0", "EnemyCharacterType=Vinnie",
				"nextEnemyStats=11,9,2,4,1,0,True,0", "Mode=Offline", "Difficulty=IronFist", "DinnamiteGems=" + gems);
			// W and L end a match in the editor only.
			Play.Type("wait 1", "key W", "key L", "wait 5");
			Assert.Equal("Game", Application.loadedLevelName);
			// The expected value is parsed with the invariant culture because under de-DE "10.5"
			// would not read as ten and a half.
			Assert.Equal(float.Parse(attack, CultureInfo.InvariantCulture), Fighter("PlayerPivot").GetComponent<Character>().Attack);
			// TimePlayed adds up the turns' seconds: this first attack turn lasts one.
			Thread.Sleep(1100);
			Tap("Primary", "Secondary", "Special");
			Play.Type("wait 9");
			Assert.Equal("EndOfMatch", Application.loadedLevelName);
			// IronFist 30 + 3 × (4 - 2) levels; 40 + 36 is past 2 × (25 + 3 × 2) = 62: level 3 with 14 left.
			Assert.Equal(xp, PlayerPrefs.GetInt("XpGainedLastCombat"));
			// The saved string is written with a dot even under de-DE, so the fields stay readable
			// in any culture.
			Assert.Equal(saved, PlayerPrefs.GetString("Dinnamite"));
			Assert.Contains("TotalWins:1;MatchesWonAgainstVinnie:1;PlayerLevel:1", PlayerPrefs.GetString("DinnamiteStatistics"));
			Assert.Contains("TimePlayed:1;", PlayerPrefs.GetString("DinnamiteStatistics"));
		} finally {
			CultureInfo.CurrentCulture = before;
		}
	}

	[Fact]
	public void SavedGemsAddTouchesAndDamageBlockTheFirstAttackAndSaveFromTheDeathBlow()
	{
		// Values with a '.' are stored as floats, so "1.0" makes Survival_Life a float; gems are
		// written as "Name;count|".
		Play.Start("Game", "Survival_Life=1.0", "Mode=Survival", "PlayerCharacterType=Dinnamite", "EnemyCharacterType=Kassandra",
			"nextEnemyStats=9,10,60,1,1,0,True,0", "DinnamiteGems=Attack;2|MoreTouches;2|BlockFirstAttack;3|DeathBlowSavior;1|");
		Play.Type("wait 3");
		Assert.Equal("12/12", Text("Touches"));
		Tap("Primary", "Secondary", "Special");
		Play.Type("wait 3");
		// Two Attack gems and two extra touches show up in the 12/12 count and the extra damage.
		Assert.Equal(30 - (12 + 2 + 5 + 2), Fighter("EnemyPivot").LifePoints);

		// The defense times out; the enemy's attack is cut by the block and then by the savior down to 1 life.
		Play.Type("wait 9");
		Assert.True(Find("BlockFirstAttackGem(Clone)").GetComponent<BlockFirstAttackGem>().AttackBlocked);
		Assert.True(Find("DeathBlowSaviorGem(Clone)").GetComponent<DeathBlowSaviorGem>().SaveUsed);
		Assert.Equal(1, Fighter("PlayerPivot").LifePoints);
	}

	[Fact]
	public void SurvivalWinHealsAndCarriesTheLifeAndALossClearsItAndReportsThePoints()
	{
		// SurvivalPoints starts at 2 so the win can be seen raising it to 3.
		Play.Start("Game", "Survival_Life=10.0", "Mode=Survival", "SurvivalPoints=2", "PlayerCharacterType=Dinnamite", "EnemyCharacterType=Kassandra",
			"nextEnemyStats=9,10,20,1,1,0,True,0");
		Play.Type("wait 3");
		Assert.Equal(0.5f, Find("PlayerLife").GetComponent<UISlider>().value);
		Tap("Primary", "Secondary", "Special");
		Play.Type("wait 9");
		Assert.Equal("EndOfMatch", Application.loadedLevelName);
		Assert.Equal(13f, PlayerPrefs.GetFloat("Survival_Life"));
		Assert.Equal(3, PlayerPrefs.GetInt("SurvivalPoints"));

		// The next fight starts on 0.5 life: the player lets the attack turn run out and the enemy knocks it out.
		Play.Restart("Game", "Survival_Life=0.5");
		// Fifty seconds let the attack turn run out untouched and the enemy's turn finish the
		// player.
		string output = Play.Type("wait 50");
		Assert.Equal("Lose", PlayerPrefs.GetString("Match_Result"));
		Assert.False(PlayerPrefs.HasKey("Survival_Life"));
		// The leaderboard report is found in the printed output, not in the prefs.
		Assert.Contains("score 3 on leaderboard", output);
	}

	[Fact]
	public void BonusRoundCountsDownHitsAndShakesTheCarAndEndsAsBonusLoseAtZero()
	{
		// The bonus scene needs no enemy pref: the car is the target on EnemyPivot.
		Play.Start("Bonus", "PlayerCharacterType=Dinnamite", "Mode=Offline", "TurnOrder=First");
		Play.Type("wait 1");
		Assert.Equal("29", Text("Time"));
		Tap("Primary", "Secondary", "Special");
		Play.Type("wait 3.5");
		PlayerFighter car = Fighter("EnemyPivot");
		// The car's life falls by 13 after the three patterns.
		Assert.Equal(20 - 13, car.LifePoints);
		Assert.Equal("attack1", car.GetComponent<Animator>().CurrentState);
		// The shake's decay is checked after the hit.
		Assert.Equal(0.2f, Find("EnemyPivot").GetComponent<ShakeEffect>().decay);

		// Thirty more seconds run the bonus timer, which read 29 after one second, down to zero.
		Play.Type("wait 30");
		Assert.Equal("EndOfMatch", Application.loadedLevelName);
		Assert.Equal("Time is up!", Text("ResultText"));
	}

	[Theory]
	[InlineData("Win", "You win!", true)]
	[InlineData("Lose", "You lose", false)]
	public void EndOfMatchShowsResultAndXpAndTheNextCombatButtonOnlyAfterAWin(string result, string text, bool next)
	{
		// XpGainedLastCombat is stored as an int and shown as "+23 XP".
		Play.Start("EndOfMatch", "Mode=Offline", "Match_Result=" + result, "XpGainedLastCombat=23", "PlayerCharacterType=Dinnamite");
		Assert.Equal(text, Text("ResultText"));
		Assert.Equal("+23 XP", Text("Experience"));
		// The Next button is held by the interstitial component, so its active state is read there
		// rather than found by name.
		GameObject button = Find("Interstitial").GetComponent<ShowChartboostIntersectials>().nextCombatButton;
		Assert.Equal(next, button.activeSelf);
		if (next) {
			// The short wait gives the click's scene load a frame to happen before the level name
			// is read.
			Play.Type("click Next", "wait 0.1");
			Assert.Equal("SearchingMatch", Application.loadedLevelName);
		}
	}
}
