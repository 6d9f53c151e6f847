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
		Make.Obj("Music").AddComponent<AudioSource>().gameObject.AddComponent<DontDestroyOnLoadMusic>();

		GameModeManager modes = Make.Add<GameModeManager>("GameMode");
		Make.Button("Story", null, text => modes.SelectOfflineMode());
		Make.Button("Survival", null, text => modes.SelectSurvivalMode());
		Make.Button("Online", null, text => modes.SelectOnlineMode());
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
		selector.scenes = new[] { "CharacterSelector", "", "" };
		// Each button slides in from the left to its place (inactive anchors, as the inspector's from and to).
		GameObject offscreen = Make.Obj("ButtonsOffscreen", selector.gameObject, new Vector3(-800, 0, 0));
		offscreen.SetActive(false);
		for (int i = 0; i < selector.buttons.Length; i++) {
			GameObject b = selector.buttons[i];
			TweenTransform tween = b.AddComponent<TweenTransform>();
			tween.from = offscreen.transform;
			tween.to = Make.Obj(b.name + "Place", selector.gameObject, new Vector3(0, 100 - 100 * i, 0)).transform;
			tween.to.gameObject.SetActive(false);
			tween.duration = 0.5f;
			Make.Wire(b, text => selector.TouchMenuButton(b));
		}

		// The remove-ads store: hidden below the screen until NoAds slides it in.
		RemoveAdsStoreController store = Make.Add<RemoveAdsStoreController>("RemoveAds");
		TweenPosition slide = store.gameObject.AddComponent<TweenPosition>();
		slide.from = new Vector3(0, -720, 0);
		slide.to = Vector3.zero;
		slide.duration = 0.5f;
		slide.enabled = false;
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
		Make.Button("BuyNoAds", tabs.RealMoneyPanel, text => store.buy());
		tabs.VirtualMoneyPanel = Make.Obj("VirtualMoneyPanel", store.gameObject);

		RankingController ranking = Make.Add<RankingController>("Ranking");
		ranking.Grid = Make.Add<UIGrid>("RankingGrid", ranking.gameObject);
		ranking.Grid.arrangement = UIGrid.Arrangement.Vertical;
		ranking.Grid.cellHeight = 40;
		ranking.RankingItem = Prefabs.RankingItem;

		GameObject messageBackground = Make.Obj("MessageBackground");
		messageBackground.AddComponent<TweenPosition>().enabled = false;
		messageBackground.AddComponent<TweenHeight>().enabled = false;
		Make.Label("MessageText", messageBackground).gameObject.AddComponent<TweenAlpha>().enabled = false;
		GameObject messages = Make.Obj("Messages");
		messages.AddComponent<UIButton>();
		messages.AddComponent<TweenPosition>().enabled = false;
		messages.AddComponent<MessageButtonClick>().MessageBackground = messageBackground;

		RandomLinesController lines = Make.Add<RandomLinesController>("Lines");
		lines.verticalSprite = Prefabs.VerticalLine;
		lines.horizontalSprite = Prefabs.HorizontalLine;

		Order66 order66 = Make.Add<Order66>("Order66");
		Make.Wire(order66.gameObject, text => order66.ExecuteOrder66());

		Make.Add<AndroidBackScene>("Back").SceneToLoad = "__QUIT__";
	}
}
