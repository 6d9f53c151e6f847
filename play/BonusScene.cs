using UnityEngine;

/// <summary>
/// The bonus stage: the match objects of the Game scene against Berto's car, whose pivot shakes when hit
/// (BonusCarAnimationTransitioner), and the round's time label. BonusModeManager (made last) switches on the
/// BonusController object: BonusModeOffline, then its MatchControllerFunctions.
/// </summary>
public static class BonusScene
{
	public static void Build()
	{
		GameScene.Match match = GameScene.BuildMatch();
		ShakeEffect carShake = match.enemyPivot.AddComponent<ShakeEffect>();
		carShake.enabled = false;

		GameObject controller = Make.Obj("BonusController");
		BonusModeOffline bonus = controller.AddComponent<BonusModeOffline>();
		bonus.BonusTime = 30;
		bonus.TimeLabel = Make.Label("Time", match.hud);
		bonus.matchControllerFunctions = match.AddFunctions(controller);
		controller.SetActive(false);

		BonusModeManager mode = Make.Add<BonusModeManager>("GameMode");
		mode.BonusController = controller;
		match.SetManager(mode);
	}
}
