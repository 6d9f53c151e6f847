using UnityEngine;

/// <summary>
/// The EndOfMatch scene: the result and experience labels (EndOfMatch for online, EndOfMatchOffline, one picked
/// by GameModeManager, made last), the interstitial step that shows the next-combat button, and the menu button.
/// </summary>
public static class EndOfMatchScene
{
	public static void Build()
	{
		Make.Camera();

		GameObject result = Make.Obj("Result");
		UILabel resultLabel = Make.Label("ResultText", result);
		ExperienceManagerEndOfMatch experience = Make.Add<ExperienceManagerEndOfMatch>("ExperiencePanel", result);
		UILabel experienceLabel = Make.Label("Experience", experience.gameObject);
		EndOfMatch online = result.AddComponent<EndOfMatch>();
		EndOfMatchOffline offline = result.AddComponent<EndOfMatchOffline>();
		online.resultLabel = offline.resultLabel = resultLabel;
		online.experienceLabel = offline.experienceLabel = experienceLabel;

		ShowChartboostIntersectials ads = Make.Add<ShowChartboostIntersectials>("Interstitial");
		ads.experienceManager = experience;
		ads.nextCombatButton = SceneButton("Next", "SearchingMatch");
		ads.nextCombatButton.SetActive(false);
		SceneButton("Menu", "Menu");

		GameModeManager mode = Make.Add<GameModeManager>("GameMode");
		mode.endOfMatchOnline = online;
		mode.endOfMatchOffline = offline;
	}

	static GameObject SceneButton(string name, string scene)
	{
		GameObject button = Make.Obj(name);
		button.AddComponent<UIButton>();
		LoadScene load = button.AddComponent<LoadScene>();
		load.SceneToLoad = scene;
		Make.Wire(button, text => load.LoadBuiltInScene());
		return button;
	}
}
