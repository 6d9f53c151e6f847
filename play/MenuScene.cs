/*
 * Builds the menu scene: one GameModeManager takes every mode and difficulty click, and
 * MenuButtonSelector owns three buttons that slide from a shared off-screen anchor to their
 * places. The remove-ads store starts below the screen and its tabs switch between two panels. The
 * message panel and its button are preset with disabled tweens. The scene also adds the ranking
 * grid, the line decoration, the Order66 object and an Android back handler.
 */
using UnityEngine;

/// <summary>
/// The Menu scene: mode and difficulty buttons, the menu buttons (Play leads to CharacterSelector), the remove-ads
/// store, the ranking, the messages button, the decorative lines, Play Games ranking and achievements.
/// </summary>
public static class MenuScene
{
	public static void Build()
	{
		Make.Camera();
		// The music object has an AudioSource plus DontDestroyOnLoadMusic.
		Make.Obj("Music").AddComponent<AudioSource>().gameObject.AddComponent<DontDestroyOnLoadMusic>();

		GameModeManager modes = Make.Add<GameModeManager>("GameMode");
		Make.Button("Story", null, text => modes.SelectOfflineMode());
		Make.Button("Survival", null, text => modes.SelectSurvivalMode());
		Make.Button("Online", null, text => modes.SelectOnlineMode());
		// ClickList runs its actions in list order: SelectOnlineMode first, then
		// SetOnlineWithFriends.
		Make.Button("Friends", null, text => modes.SelectOnlineMode(), text => modes.SetOnlineWithFriends());
		Make.Button("Easy", null, text => modes.SelectEasyDifficulty());
		Make.Button("Normal", null, text => modes.SelectNormalDifficulty());
		Make.Button("Hard", null, text => modes.SelectHardDifficulty());

		MenuButtonSelector selector = Make.Add<MenuButtonSelector>("MenuButtons");
		selector.GameModeManager = modes;
		selector.buttons = new[] {
			Make.Button("Play", selector.gameObject),
			Make.Button("Leaderboard", selector.gameObject, text => SocialFunctions.ShowRanking()),
			Make.Button("Achievements", selector.gameObject, text => SocialFunctions.ShowAchievements())
		};
		// scenes[i] pairs with buttons[i]; only Play has a scene name.
		selector.scenes = new[] { "CharacterSelector", "", "" };
		// Each button slides in from the left to its place (inactive anchors, as the inspector's from and to).
		GameObject offscreen = Make.Obj("ButtonsOffscreen", selector.gameObject, new Vector3(-800, 0, 0));
		offscreen.SetActive(false);
		for (int i = 0; i < selector.buttons.Length; i++) {
			GameObject b = selector.buttons[i];
			TweenTransform tween = b.AddComponent<TweenTransform>();
			tween.from = offscreen.transform;
			// Places fall at y = 100, 0 and -100 for i = 0, 1 and 2.
			tween.to = Make.Obj(b.name + "Place", selector.gameObject, new Vector3(0, 100 - 100 * i, 0)).transform;
			tween.to.gameObject.SetActive(false);
			tween.duration = 0.5f;
			// b is declared inside the loop, so each lambda keeps its own button. The call is
			// appended to the same ClickList, after any action the button already has.
			Make.Wire(b, text => selector.TouchMenuButton(b));
		}

		// The remove-ads store: hidden below the screen until NoAds slides it in.
		RemoveAdsStoreController store = Make.Add<RemoveAdsStoreController>("RemoveAds");
		TweenPosition slide = store.gameObject.AddComponent<TweenPosition>();
		slide.from = new Vector3(0, -720, 0);
		slide.to = Vector3.zero;
		slide.duration = 0.5f;
		slide.enabled = false;
		// Starting at slide.from keeps the store off screen until ShowNoAds runs.
		store.transform.localPosition = slide.from;
		Make.Button("NoAds", null, text => store.ShowNoAds());
		Make.Button("CloseStore", store.gameObject, text => store.HideNoAds());
		TabMenuController tabs = store.gameObject.AddComponent<TabMenuController>();
		tabs.UnselectedTabTint = Color.gray;
		tabs.RealMoneyTab = Make.Sprite("RealMoneyTab", store.gameObject, "tab");
		tabs.VirtualMoneyTab = Make.Sprite("VirtualMoneyTab", store.gameObject, "tab");
		Make.Wire(tabs.RealMoneyTab.gameObject, text => tabs.SwitchToRealMoney());
		Make.Wire(tabs.VirtualMoneyTab.gameObject, text => tabs.SwitchToVirtualMoney());
		tabs.RealMoneyPanel = Make.Obj("RealMoneyPanel", store.gameObject);
		// The buy button lives in the real-money panel, which the tabs show or hide.
		Make.Button("BuyNoAds", tabs.RealMoneyPanel, text => store.buy());
		tabs.VirtualMoneyPanel = Make.Obj("VirtualMoneyPanel", store.gameObject);

		RankingController ranking = Make.Add<RankingController>("Ranking");
		ranking.Grid = Make.Add<UIGrid>("RankingGrid", ranking.gameObject);
		ranking.Grid.arrangement = UIGrid.Arrangement.Vertical;
		// The rows stack down a vertical grid, 40 apart.
		ranking.Grid.cellHeight = 40;
		ranking.RankingItem = Prefabs.RankingItem;

		// The message panel: closed (low, flat, its text clear) until Messages opens it and moves the button up with it.
		GameObject messageBackground = Make.Obj("MessageBackground");
		TweenPosition panelSlide = messageBackground.AddComponent<TweenPosition>();
		panelSlide.from = new Vector3(0, -460, 0);
		panelSlide.to = new Vector3(0, -160, 0);
		panelSlide.enabled = false;
		TweenHeight panelHeight = messageBackground.AddComponent<TweenHeight>();
		panelHeight.from = 0;
		panelHeight.to = 300;
		panelHeight.enabled = false;
		UILabel messageText = Make.Label("MessageText", messageBackground);
		messageText.color = new Color(1f, 1f, 1f, 0f);
		TweenAlpha textFade = messageText.gameObject.AddComponent<TweenAlpha>();
		textFade.from = 0f;
		textFade.enabled = false;
		// The panel starts at its closed position, (0, -460).
		messageBackground.transform.localPosition = panelSlide.from;
		GameObject messages = Make.Obj("Messages", null, new Vector3(560, -320, 0));
		messages.AddComponent<UIButton>();
		TweenPosition buttonSlide = messages.AddComponent<TweenPosition>();
		buttonSlide.from = messages.transform.localPosition;
		// The button rises 300 (from -320 to -20), the same amount as the panel's slide from -460
		// to -160 and its height from 0 to 300.
		buttonSlide.to = new Vector3(560, -20, 0);
		buttonSlide.enabled = false;
		messages.AddComponent<MessageButtonClick>().MessageBackground = messageBackground;

		RandomLinesController lines = Make.Add<RandomLinesController>("Lines");
		lines.verticalSprite = Prefabs.VerticalLine;
		lines.horizontalSprite = Prefabs.HorizontalLine;

		Order66 order66 = Make.Add<Order66>("Order66");
		// Clicking the Order66 object calls its ExecuteOrder66.
		Make.Wire(order66.gameObject, text => order66.ExecuteOrder66());

		// The back key here is given the scene name "__QUIT__".
		Make.Add<AndroidBackScene>("Back").SceneToLoad = "__QUIT__";
	}
}
