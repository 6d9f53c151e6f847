/*
 * Builds the scene where the player waits for an opponent: a camera, a character loader, and one
 * MatchmakingFunctions component that gets references to every pivot, label, panel and tween it
 * will drive. The offline and online matchmaking objects are each given that same component, then
 * switched off, and GameModeManager is handed both objects at the end. Closing makes each
 * half-panel together with its two end markers.
 */
using UnityEngine;

/// <summary>
/// The search for an opponent: the player's fighter and level, the opponent's once found, the searching text
/// and gears, the panels that close before the match loads (TweenTransform), and the offline and online
/// matchmaking objects, both inactive until GameModeManager (made last) switches one on.
/// </summary>
public static class SearchingMatchScene
{
	public static void Build()
	{
		Make.Camera();

		GameObject data = Make.Obj("Characters");
		CharacterLoader loader = Prefabs.AddCharacterLoader(data);
		// The loader's type-to-prefab table is shared with the matchmaking functions, so both look
		// fighters up in the same table.
		CharacterTypeToPrefab types = loader.characterTypeToPrefab;

		MatchmakingFunctions functions = Make.Add<MatchmakingFunctions>("Matchmaking");
		functions.typeToPrefab = types;
		functions.characterLoader = loader;
		// Both pivots are placed at the same point, (0, -236, -10).
		functions.playerFighterPivot = Make.Obj("PlayerPivot", null, new Vector3(0, -236, -10));
		functions.enemyFighterPivot = Make.Obj("EnemyPivot", null, new Vector3(0, -236, -10));
		functions.panelCentral = Make.Obj("CentralPanel");
		functions.playerLabel = Make.Label("PlayerName", functions.panelCentral);
		functions.playerRank = Make.Label("PlayerLevel", functions.panelCentral);
		functions.enemyLabel = Make.Label("EnemyName", functions.panelCentral);
		functions.enemyRank = Make.Label("EnemyLevel", functions.panelCentral);
		Make.Label("Versus", functions.panelCentral, "VS");
		functions.panelExternal = Make.Obj("ExternalPanel");
		functions.panelBonus = Make.Obj("BonusPanel");
		Make.Label("BonusText", functions.panelBonus, "BONUS STAGE");
		// The bonus and loading panels get their labels first and then start hidden.
		functions.panelBonus.SetActive(false);
		functions.loadingPanel = Make.Obj("Loading");
		Make.Label("LoadingText", functions.loadingPanel, "Loading...");
		functions.loadingPanel.SetActive(false);
		functions.gearsSpinning = Make.Sprite("Gears", null, "Gears").gameObject;

		// The two halves close over the screen (from open to closed) once the opponent is there.
		GameObject marks = Make.Obj("PanelMarks");
		// The upper half moves from y 9 to 2.5 and the lower half from -9 to -2.5, mirrored around
		// 0.
		functions.upperTween = Closing("UpperPanel", functions.panelExternal, marks, 9, 2.5f);
		functions.bottomTween = Closing("BottomPanel", functions.panelExternal, marks, -9, -2.5f);

		AnimateText searching = Make.Add<AnimateText>("Searching");
		searching.label = searching.gameObject.AddComponent<UILabel>();
		searching.text1 = "Searching";
		searching.text2 = "Searching.";
		searching.text3 = "Searching..";
		searching.text4 = "Searching...";

		GameObject offline = Make.Obj("MatchmakingOffline");
		offline.AddComponent<MatchMakingOffline>().matchmakingFunctions = functions;
		// The field is set before the object is switched off, so it is already wired up when
		// switched on.
		offline.SetActive(false);

		GameObject online = Make.Obj("MatchmakingOnline");
		MatchmakingOnline onlineMatchmaking = online.AddComponent<MatchmakingOnline>();
		onlineMatchmaking.matchmakingFunctions = functions;
		// The message is a child of the online object and is also hidden itself, so switching on
		// the online object does not show it.
		onlineMatchmaking.NoInternetMessage = Make.Label("NoInternet", online, "No internet connection").gameObject;
		onlineMatchmaking.NoInternetMessage.SetActive(false);
		online.SetActive(false);

		GameModeManager mode = Make.Add<GameModeManager>("GameMode");
		mode.matchMakingOffline = offline;
		mode.matchMakingOnline = online;
	}

	static TweenTransform Closing(string name, GameObject parent, GameObject marks, float openY, float closedY)
	{
		// The panel starts at its open point, which matches the tween's start.
		GameObject panel = Make.Obj(name, parent, new Vector3(0, openY, 0));
		panel.AddComponent<UISprite>().spriteName = name;
		TweenTransform tween = panel.AddComponent<TweenTransform>();
		// Both ends are separate markers under PanelMarks, so moving the panel does not move them.
		tween.from = Make.Obj(name + "Open", marks, new Vector3(0, openY, 0)).transform;
		tween.to = Make.Obj(name + "Closed", marks, new Vector3(0, closedY, 0)).transform;
		tween.duration = 0.5f;
		// Disabled so nothing plays on load; the tween only runs once something enables it.
		tween.enabled = false;
		return tween;
	}
}
