using UnityEngine;

/// <summary>
/// A match: the two fighter pivots, the 4x4 grid, the defense target, the HUD (names, sliders, timer, touches,
/// feedback, cover, KO) and two match controllers, offline and online, both inactive until GameModeManager
/// (made last) switches on the one the stored Mode asks for.
/// </summary>
public static class GameScene
{
	public static void Build()
	{
		Match match = BuildMatch();

		GameObject offline = Make.Obj("MatchOffline");
		MatchControllerOffline offlineController = offline.AddComponent<MatchControllerOffline>();
		offlineController.matchControllerFunctions = match.AddFunctions(offline);
		offlineController.survivalPointsLabel = Make.Label("SurvivalPoints", match.hud);
		offline.SetActive(false);

		GameObject online = Make.Obj("MatchOnline");
		MatchControllerOnline onlineController = online.AddComponent<MatchControllerOnline>();
		onlineController.matchControllerFunctions = match.AddFunctions(online);
		onlineController.onlineNotificationsLabel = Make.Obj("OnlineNotice", match.hud);
		Make.Label("OnlineNoticeText", onlineController.onlineNotificationsLabel);
		onlineController.onlineNotificationsLabel.SetActive(false);
		online.SetActive(false);

		GameModeManager mode = Make.Add<GameModeManager>("GameMode");
		mode.matchControllerOffline = offline;
		mode.matchControllerOnline = online;
		match.SetManager(mode);
	}

	/// <summary>What a match scene holds besides its controllers (Game and Bonus share it).</summary>
	public class Match
	{
		public GameObject hud, playerPivot, enemyPivot;
		public ShakeEffect cameraShake;
		public Variables variables;
		public GameControl gameControl;
		public Grid grid;
		public MovementsGenerator movements;
		public PlayerStatistics statistics;
		public CharacterTypeToPrefab types;
		public CharacterLoader loader;
		public GemsLoader gemsLoader;
		public BackgroundRandomizer backgrounds;
		public DefenseController defense;
		public TurnTimmer timer;
		public LabelFeedback feedback;
		public UISlider playerLife, playerDarkLife, playerDefense, enemyLife, enemyDarkLife, enemyDefense;
		public UISprite thinking;
		public GameObject ko, playerLabel, enemyLabel, touchesLabel;
		public TweenPosition coverEnter, coverExit;
		readonly System.Collections.Generic.List<MatchControllerFunctions> functions = new System.Collections.Generic.List<MatchControllerFunctions>();

		/// <summary>A MatchControllerFunctions on that controller object (after its mode's component), wired to the scene.</summary>
		public MatchControllerFunctions AddFunctions(GameObject controller)
		{
			MatchControllerFunctions f = controller.AddComponent<MatchControllerFunctions>();
			f.movementsGenerator = movements;
			f.variables = variables;
			f.gameControl = gameControl;
			f.grid = grid;
			f.gameFighterPivotPlayer1 = playerPivot;
			f.gameFighterPivotPlayer2 = enemyPivot;
			f.playerLifeSlider = playerLife;
			f.playerDarkLifeSlider = playerDarkLife;
			f.playerDefenseSlider = playerDefense;
			f.enemyLifeSlider = enemyLife;
			f.enemyDarkLifeSlider = enemyDarkLife;
			f.enemyDefenseSlider = enemyDefense;
			f.thinkingSprite = thinking;
			f.koSprite = ko;
			f.typeToPrefab = types;
			f.characterLoader = loader;
			f.labelFeedback = feedback;
			f.defenseController = defense;
			f.playerLabel = playerLabel;
			f.enemyLabel = enemyLabel;
			f.TouchesLabel = touchesLabel;
			f.gemsLoader = gemsLoader;
			f.CoverTweenEnter = coverEnter;
			f.CoverTweenExit = coverExit;
			f.shakeEffect = cameraShake;
			f.turnTimmer = timer;
			f.playerStatistics = statistics;
			f.backgroundRandomizer = backgrounds;
			functions.Add(f);
			return f;
		}

		public void SetManager(GameModeManager mode)
		{
			foreach (MatchControllerFunctions f in functions)
				f.gameModeManager = mode;
		}
	}

	/// <summary>
	/// The shared objects, in the order their Awake and Start need: the grid and the patterns are made
	/// (Grid.Start, MovementsGenerator.Start) before GameControl.Start begins the first turn.
	/// </summary>
	public static Match BuildMatch()
	{
		Match m = new Match();
		m.cameraShake = Make.Camera().AddComponent<ShakeEffect>();
		m.cameraShake.enabled = false;

		GameObject data = Make.Obj("MatchData");
		m.variables = data.AddComponent<Variables>();
		m.statistics = data.AddComponent<PlayerStatistics>();
		m.loader = Prefabs.AddCharacterLoader(data);
		m.types = m.loader.characterTypeToPrefab;
		m.gemsLoader = data.AddComponent<GemsLoader>();
		m.gemsLoader.GemTypeToPrefab = Prefabs.AddGemTypes(data);
		m.backgrounds = Prefabs.AddBackgrounds(data);

		// The arena (the background is put under the pivots' parent) and the two fighters facing each other.
		GameObject stage = Make.Obj("Stage");
		m.playerPivot = Pivot("PlayerPivot", stage, -5);
		m.enemyPivot = Pivot("EnemyPivot", stage, 5);
		m.playerPivot.AddComponent<OpponentRef>().gameFighterOpponetPivot = m.enemyPivot;
		m.enemyPivot.AddComponent<OpponentRef>().gameFighterOpponetPivot = m.playerPivot;

		m.grid = Make.Add<Grid>("Grid");
		m.grid.transform.position = new Vector3(0, -1.5f, 0);
		m.grid.tilePrefab = Prefabs.Tile;
		m.grid.variables = m.variables;
		m.movements = data.AddComponent<MovementsGenerator>();
		m.movements.variables = m.variables;
		m.gameControl = data.AddComponent<GameControl>();

		// The player's defense: taps on the target, away from the grid's tiles.
		GameObject defense = Make.Obj("Defense");
		m.defense = defense.AddComponent<DefenseController>();
		m.defense.target = Make.Obj("DefenseTarget", defense, new Vector3(0, 3, 0));
		m.defense.target.AddComponent<UISprite>().spriteName = "Defense_Target";
		m.defense.target.AddComponent<BoxCollider2D>().size = new Vector2(2.5f, 2.5f);
		defense.SetActive(false);

		m.hud = Make.Obj("HUD");
		m.playerLabel = Make.Label("PlayerName", m.hud).gameObject;
		m.enemyLabel = Make.Label("EnemyName", m.hud).gameObject;
		m.playerLife = Slider("PlayerLife", m.hud, 1);
		m.playerDarkLife = Slider("PlayerDarkLife", m.hud, 1);
		m.playerDefense = Slider("PlayerDefense", m.hud, 0);
		m.enemyLife = Slider("EnemyLife", m.hud, 1);
		m.enemyDarkLife = Slider("EnemyDarkLife", m.hud, 1);
		m.enemyDefense = Slider("EnemyDefense", m.hud, 0);
		m.touchesLabel = Make.Label("Touches", m.hud).gameObject;
		UISlider glow = Slider("TouchesGlow", m.hud, 1);
		glow.foregroundWidget.width = 350;
		glow.gameObject.AddComponent<GlowTilesAttackSlider>();
		m.feedback = Make.Label("Feedback", m.hud).gameObject.AddComponent<LabelFeedback>();
		GameObject timer = Make.Obj("Timer", m.hud);
		LabelLerpValue lerp = timer.AddComponent<LabelLerpValue>();
		lerp.label = timer.AddComponent<UILabel>();
		m.timer = timer.AddComponent<TurnTimmer>();
		m.timer.labelLerp = lerp;
		m.thinking = Make.Sprite("Thinking", m.hud, "Thinking");
		m.thinking.gameObject.SetActive(false);
		m.ko = Make.Sprite("KO", m.hud, "KO").gameObject;
		m.ko.SetActive(false);

		// The cover hides the grid between turns: Enter slides it over the grid, Exit slides it away.
		GameObject cover = Make.Obj("Cover", m.hud, new Vector3(0, -1.5f, -1));
		cover.AddComponent<UISprite>().spriteName = "Cover";
		m.coverEnter = Tween(cover, new Vector3(0, 9, -1), new Vector3(0, -1.5f, -1));
		m.coverExit = Tween(cover, new Vector3(0, -1.5f, -1), new Vector3(0, 9, -1));

		// The chat messages of the match, one label per MessageLabel.MessageType.
		MessageController messages = Make.Add<MessageController>("Messages");
		System.Array kinds = System.Enum.GetValues(typeof(MessageLabel.MessageType));
		messages.Messages = new MessageLabel[kinds.Length];
		for (int i = 0; i < kinds.Length; i++) {
			MessageLabel.MessageType kind = (MessageLabel.MessageType)kinds.GetValue(i);
			GameObject label = Object.Instantiate(Prefabs.MessageLabel);
			label.name = "Message" + char.ToUpper(kind.ToString()[0]) + kind.ToString().Substring(1);
			label.transform.parent = messages.transform;
			label.transform.localPosition = new Vector3(7.5f, 4 - 1.2f * i, 0);
			label.GetComponent<UILabel>().text = kind.ToString();
			label.GetComponent<MessageLabel>().Message = kind;
			messages.Messages[i] = label.GetComponent<MessageLabel>();
		}
		return m;
	}

	/// <summary>A fighter's pivot at x (the Anims bench's too).</summary>
	public static GameObject Pivot(string name, GameObject stage, float x)
	{
		GameObject pivot = Make.Obj(name, stage, new Vector3(x, 0, 0));
		// AnimationAlerter.EnableTweenMoveForWalk steps the fighter toward the middle.
		Tween(pivot, pivot.transform.localPosition, new Vector3(x * 0.6f, 0, 0));
		return pivot;
	}

	static TweenPosition Tween(GameObject go, Vector3 from, Vector3 to)
	{
		TweenPosition tween = go.AddComponent<TweenPosition>();
		tween.from = from;
		tween.to = to;
		tween.duration = 0.5f;
		tween.enabled = false;
		return tween;
	}

	static UISlider Slider(string name, GameObject parent, float value)
	{
		UISlider slider = Make.Add<UISlider>(name, parent);
		slider.foregroundWidget = Make.Sprite(name + "Fill", slider.gameObject, name);
		slider.value = value;
		return slider;
	}
}
