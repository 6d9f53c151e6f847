/*
 * Plays the Intro and Menu scenes as a player would. Play.Start gives fresh prefs and Play.Restart
 * a later start on the same file. The assertions read the loaded level, the quit flag,
 * PlayerPrefs, scene components and the printed output. Some checks keep object references across
 * typed waits. Engine.Reset with Host.Start but no frame stands for a game that has not signed in
 * to Play Games yet.
 */
using System.IO;
using PuppyBackend.Users;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using static Play;

/// <summary>The jobs of the Intro and the Menu, typed as a player would.</summary>
public class IntroMenuTests
{
	[Fact]
	public void IntroTapsThroughPresentationAndBackKeyQuitsOrReturns()
	{
		Play.Start("Intro");
		// The first tap only changes the prompt; the second loads the Menu, where Escape asks to
		// quit.
		Play.Type("click Presentation");
		Assert.Equal("Tap to continue", Text("Presentation"));
		Assert.Equal("Intro", Application.loadedLevelName);
		Play.Type("click Presentation");
		Assert.Equal("Menu", Application.loadedLevelName);
		Play.Type("key Escape");
		Assert.True(Engine.QuitRequested);

		// Each start is fresh: LoadMenu skips the presentation, Escape on the Intro quits, and
		// Escape on the selector returns to the Menu instead.
		Play.Start("Intro");
		Play.Type("click LoadMenu");
		Assert.Equal("Menu", Application.loadedLevelName);
		Play.Start("Intro");
		Play.Type("key Escape");
		Assert.True(Engine.QuitRequested);
		Play.Start("CharacterSelector");
		Play.Type("key Escape");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.False(Engine.QuitRequested);
	}

	[Fact]
	public void RegisterStoresNameAndLaterStartLogsThatUserIn()
	{
		Play.Start("Intro");
		Play.Type("wait 0.1");
		DataLoader loader = Object.FindObjectOfType<DataLoader>();
		Assert.True(loader.RegisterPanel.gameObject.activeSelf);
		Assert.False(loader.ReconnectPanel.activeSelf);
		// Register takes the typed name as its argument and hides its panel once the name is
		// stored.
		Play.Type("click Register Alice");
		Assert.False(loader.RegisterPanel.gameObject.activeSelf);
		Assert.Equal("Alice", PlayerPrefs.GetString("username"));

		// A later start logs the stored user in: "Alice" saved is "alice" on the server, no need to register again.
		PuppyUsers.Logout();
		Play.Restart("Intro");
		Play.Type("wait 0.1");
		loader = Object.FindObjectOfType<DataLoader>();
		Assert.Equal("alice", PuppyUsers.Me.Username);
		Assert.Equal(1000, PuppyUsers.Me.Elo);
		Assert.False(loader.ReconnectPanel.activeSelf);
		Assert.False(loader.RegisterPanel.gameObject.activeSelf);

		PuppyUsers.Logout();
		Play.Restart("Intro");
		Play.Type("wait 0.1");
		loader = Object.FindObjectOfType<DataLoader>();
		Assert.False(loader.RegisterPanel.gameObject.activeSelf);
		Assert.False(loader.ReconnectPanel.activeSelf);

		// Their own Start keeps them across scenes.
		Play.Type("click LoadMenu");
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Same(loader, Object.FindObjectOfType<DataLoader>());
		Assert.NotNull(Object.FindObjectOfType<ServerDataManager>());
		Assert.NotNull(Object.FindObjectOfType<OnQuitActions>());
	}

	[Fact]
	public void ModeAndDifficultyButtonsStoreTheirChoiceAndPlayLeadsOn()
	{
		Play.Start("Menu", "SurvivalPoints=7");
		string output = Play.Type("click Survival");
		Assert.Equal("Survival", PlayerPrefs.GetString("Mode"));
		// Choosing Survival resets the stored survival points, seeded at 7, to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("SurvivalPoints"));
		output += Play.Type("click Story");
		Assert.Equal("Offline", PlayerPrefs.GetString("Mode"));
		output += Play.Type("click Online");
		Assert.Equal("Online", PlayerPrefs.GetString("Mode"));
		string[] buttons = { "Easy", "Normal", "Hard" };
		string[] difficulties = { "Normal", "IronFist", "OhMyTeeth" };
		// Buttons and stored difficulties pair by index: Easy stores Normal, Normal stores
		// IronFist, Hard stores OhMyTeeth. Output gathers every call, since each Type returns only
		// its own printing.
		for (int i = 0; i < 3; i++) {
			output += Play.Type("click " + buttons[i]);
			Assert.Equal(difficulties[i], PlayerPrefs.GetString("Difficulty"));
			Assert.Contains("Analytics event: " + difficulties[i] + " Difficulty selected", output);
		}
		Assert.Contains("Analytics event: Survival mode selected", output);
		Assert.Contains("Analytics event: Story mode selected", output);
		Assert.Contains("Analytics event: Online mode selected", output);

		// A button without a scene does nothing; Play slides the buttons out and loads its scene after 0.2 s.
		Play.Type("wait 0.6", "click Leaderboard", "wait 0.3");
		Assert.Equal("Menu", Application.loadedLevelName);
		GameObject play = Find("Play");
		Assert.Equal(0f, play.transform.position.x);
		Play.Type("click Play", "wait 0.1");
		Assert.Equal("Menu", Application.loadedLevelName);
		// 0.1 s after the click, Play has slid past -100 but the Menu is still loaded; 0.2 s later
		// the selector is.
		Assert.True(play.transform.position.x < -100f);
		Play.Type("wait 0.2");
		Assert.Equal("CharacterSelector", Application.loadedLevelName);
	}

	[Fact]
	public void StoreTabsSlideAndUnpaidOrCompletedPurchase()
	{
		Play.Start("Menu");
		GameObject store = Find("RemoveAds");
		TabMenuController tabs = store.GetComponent<TabMenuController>();
		// The tween's start position is where the closed store sits. The tab clicks swap which
		// panel is active and tint the inactive tab gray.
		Vector3 parked = store.GetComponent<TweenPosition>().from;
		Play.Type("click VirtualMoneyTab");
		Assert.True(tabs.VirtualMoneyPanel.activeSelf);
		Assert.False(tabs.RealMoneyPanel.activeSelf);
		Assert.Equal(Color.gray, tabs.RealMoneyTab.color);
		Play.Type("click RealMoneyTab");
		Assert.False(tabs.VirtualMoneyPanel.activeSelf);
		Assert.Equal(Color.gray, tabs.VirtualMoneyTab.color);
		Assert.Equal(Color.white, tabs.RealMoneyTab.color);

		Assert.Equal(parked, store.transform.localPosition);
		Play.Type("click NoAds", "wait 0.6");
		Assert.Equal(Vector3.zero, store.transform.localPosition);
		Play.Type("click CloseStore", "wait 0.6");
		Assert.Equal(parked, store.transform.localPosition);
		Play.Type("click NoAds", "wait 0.6");

		// Without a completed purchase the store prints an error, showAds keeps its default of 1
		// and the store stays open.
		string output = Play.Type("click BuyNoAds", "wait 0.6");
		Assert.Contains("SOOMLA Store error", output);
		Assert.Equal(1, PlayerPrefs.GetInt("showAds", 1));
		Assert.Equal(Vector3.zero, store.transform.localPosition);

		// The purchase completed from outside takes effect over the next frames: ads go off, the
		// progress file is saved and the store closes. After that, NoAds no longer opens it.
		Soomla.Store.SoomlaStore.CompletePurchaseForTest("no_adds_iap");
		output = Play.Type("wait 0.6");
		Assert.Equal(0, PlayerPrefs.GetInt("showAds", 1));
		Assert.Contains("File saved", output);
		Assert.Equal(parked, store.transform.localPosition);
		Play.Type("click NoAds", "wait 0.6");
		Assert.Equal(parked, store.transform.localPosition);
	}

	[Fact]
	public void RankingFillsFromBackendAndPlayGamesScreensNeedSignIn()
	{
		Play.Start("Menu");
		// The backend reads its records from a file beside the prefs file; the restart picks up
		// the appended user.
		File.AppendAllText(PlayerPrefs.FilePath + ".backend", "user\tb0b\t1200\tbob\n");
		Play.Restart("Menu");
		Transform grid = Find("RankingGrid").transform;
		Assert.Equal(2, grid.childCount);
		UILabel[] top = grid.GetChild(0).GetComponentsInChildren<UILabel>();
		// The appended user fills the first row with rank 0 and 1200; the second row is a single
		// label.
		Assert.Equal("0 - bob", top[0].text);
		Assert.Equal("1200", top[1].text);
		Assert.Equal("1 - Username", grid.GetChild(1).GetComponent<UILabel>().text);

		// As the program before its first frame: Play Games has not signed in yet.
		Engine.Reset();
		Host.Start("Menu");
		// No frame has run, so the click comes before Play Games has signed in.
		Assert.Contains("Trying to show ranking without initializing Play Games", Play.Type("click Leaderboard"));
		Engine.Reset();
		Host.Start("Menu");
		Assert.Contains("Trying to show achievemet without initializing Play Games", Play.Type("click Achievements"));
		// The commands typed above ran frames, so these clicks find Play Games signed in and show
		// both screens.
		string after = Play.Type("click Leaderboard", "click Achievements");
		Assert.Contains("Play Games: leaderboard shown", after);
		Assert.Contains("Play Games: achievements shown", after);
	}

	[Fact]
	public void MessagesOpenOnceOrder66RunsAndLinesCrossTheMenu()
	{
		Play.Start("Menu");
		GameObject background = Find("MessageBackground");
		Play.Type("click Messages");
		// The first click starts all four tweens. They have stopped 1.2 s later, and a second
		// click does not start them again.
		Assert.True(background.GetComponent<TweenPosition>().enabled);
		Assert.True(background.GetComponent<TweenHeight>().enabled);
		Assert.True(Find("MessageText").GetComponent<TweenAlpha>().enabled);
		Assert.True(Find("Messages").GetComponent<TweenPosition>().enabled);
		Play.Type("wait 1.2");
		Assert.False(background.GetComponent<TweenPosition>().enabled);
		Play.Type("click Messages");
		Assert.False(background.GetComponent<TweenPosition>().enabled);
		Assert.False(Find("Messages").GetComponent<TweenPosition>().enabled);

		Assert.Contains("PuppyBackend: script Order66", Play.Type("click Order66"));

		Play.Type("wait 0.5");
		Transform lines = Find("Lines").transform;
		// The last child of Lines is the newest; the test keeps its reference and starting
		// position across the waits.
		GameObject line = lines.GetChild(lines.childCount - 1).gameObject;
		Vector3 start = line.transform.position;
		// The newest line came in the last 0.5 s: still there 2.4 s on, gone 3.6 s on.
		Play.Type("wait 2.4");
		Assert.Contains(line, Engine.SceneObjects);
		Assert.NotEqual(start, line.transform.position);
		Play.Type("wait 1.2");
		Assert.DoesNotContain(line, Engine.SceneObjects);
	}
}
