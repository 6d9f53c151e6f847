/*
 * Tests the CharacterSelector scene through the Play harness. Each test seeds fresh PlayerPrefs
 * with character strings, then types drags, clicks, waits or raw touch frames. Results are read
 * from scene objects and from the saved strings. The helpers treat the first child of
 * CharacterPivot as the character on show, and the name of its animator controller as the skin it
 * wears.
 */
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The character selector's jobs, typed into the host: browse, locked characters, confirm, upgrade, gems, skins.
/// </summary>
public class CharacterSelectorTests
{
	/// <summary>
	/// Both drags cover 400 pixels in 0.1 s at height 400: Next moves the finger left and Previous
	/// moves it right.
	/// </summary>
	const string Next = "drag 900 400 500 400 0.1", Previous = "drag 500 400 900 400 0.1";

	static string Sprite(string name)
	{
		return Find(name).GetComponent<UISprite>().spriteName;
	}

	static GameObject Shown()
	{
		return Find("CharacterPivot").transform.GetChild(0).gameObject;
	}

	static string Skin()
	{
		return Shown().GetComponent<Animator>().runtimeAnimatorController.name;
	}

	/// <summary>One frame with a finger at x (y 400) in that phase.</summary>
	static void Touch(TouchPhase phase, float x)
	{
		// Each call sets one touch and runs one frame, with the printing swallowed, so a swipe
		// takes one call per phase.
		Input.SetTouches(new UnityEngine.Touch { phase = phase, position = new Vector2(x, 400) });
		Play.Capture(Engine.Frame);
	}

	[Fact]
	public void FastDragBrowsesBothWaysAndWrapsShowingSavedSkinGemsAndBars()
	{
		// Vinnie is the saved choice, so he is shown first. The last field of Dinnamite's stats,
		// 1, is his saved skin, read back below as Dinnamite_skin1.
		Play.Start("CharacterSelector", "PlayerCharacterType=Vinnie", "Dinnamite=12,10,40,1,1,0,True,1", "DinnamiteSkins=0,1,", "DinnamiteGems=Defense;3|");
		Assert.Equal(30, Find("SquareVinnie").GetComponent<UISprite>().width);
		Assert.Equal(20, Find("SquareDinnamite").GetComponent<UISprite>().width);

		Play.Type(Previous, "wait 0.1");
		Assert.Equal("Dinnamite", Text("Name"));
		Assert.Equal("Dinnamite(Clone)", Shown().name);
		Assert.Equal("Dinnamite_skin1", Skin());
		Assert.Equal(GemTypeToPrefab.GemType.Defense, Find("Socket1").GetComponentInChildren<Gem>().type);
		// An attack of 12 fills 0.24 of the bar, as 11 fills 0.22 in the upgrade test: one
		// fiftieth per point.
		Assert.Equal(0.24f, Find("AttackBar").GetComponent<UISprite>().fillAmount, 3);

		Play.Type(Previous);
		Assert.Equal("Bonus(Clone)", Shown().name);
		Play.Type(Next);
		Assert.Equal("Dinnamite", Text("Name"));
		// The same 400 pixels over 1 s leaves Dinnamite in place, so only a fast drag browses.
		Play.Type("drag 900 400 500 400 1");
		Assert.Equal("Dinnamite", Text("Name"));
		Play.Type(Next, "wait 0.1");
		Assert.Equal("Vinnie", Text("Name"));
		Assert.Null(Find("Socket1").GetComponentInChildren<Gem>());

		// A fast finger swipe to the right, a while after the last mouse press: one step back, once per touch.
		Play.Type("wait 1");
		Touch(TouchPhase.Began, 500);
		Touch(TouchPhase.Moved, 700);
		Touch(TouchPhase.Moved, 900);
		Touch(TouchPhase.Ended, 900);
		// Landing on Dinnamite rather than Bonus shows that the two Moved frames gave a single
		// step.
		Assert.Equal("Dinnamite", Text("Name"));
	}

	[Fact]
	public void LockedCharacterIsHiddenUntilItsUnlockerBeatsMoolkThenSavedUnlocked()
	{
		Play.Start("CharacterSelector", "PlayerCharacterType=Fightonator");
		Assert.Equal("?????", Text("Name"));
		Assert.Equal(Color.black, Shown().GetComponent<SpriteRenderer>().color);
		Assert.NotNull(Find("Lock"));
		Assert.Equal(0, Find("Skins").transform.childCount);

		// Restart keeps the prefs file, so Fightonator stays the saved choice. A Moolk win stored
		// for Kassandra unlocks him, and his default stats string is written.
		Play.Restart("CharacterSelector", "KassandraStatistics=MatchesWonAgainstMoolk:1;");
		Play.Type("wait 0.1");
		Assert.Equal("Fightonator", Text("Name"));
		Assert.Null(Find("Lock"));
		Assert.Equal(3, Find("Skins").transform.childCount);
		Assert.Equal("12,10,38,1,1,0,True,0", PlayerPrefs.GetString("Fightonator"));
	}

	[Fact]
	public void ConfirmLoadsTheSearchForAnUnlockedCharacterAndNamesTheUnlockerOfALockedOne()
	{
		// With no PlayerCharacterType stored, the selector prints a notice and falls back to
		// Dinnamite.
		string output = Play.Start("CharacterSelector", "DinnamiteStatistics=MatchesWonAgainstMoolk:1;");
		Assert.Contains("No character detected", output);
		Assert.Equal("Dinnamite", Text("Name"));

		// Moolk, the boss, stays locked whoever has beaten it.
		Play.Type(Previous, Previous, "click Confirm");
		Assert.Equal("Character locked", Text("NotificationTitle"));
		// One step further back is a character whose message names Kassandra as its unlocker;
		// Confirm on either locked one keeps the scene.
		Play.Type("click CloseNotification", Previous, "click Confirm");
		Assert.Equal("Character locked", Text("NotificationTitle"));
		Assert.EndsWith(" Kassandra", Text("NotificationMessage"));
		Assert.Equal("CharacterSelector", Application.loadedLevelName);

		output = Play.Type("click CloseNotification", Next, Next, Next, "click Confirm");
		Assert.Contains("Character Selected: Dinnamite", output);
		Assert.Equal("Dinnamite", PlayerPrefs.GetString("PlayerCharacterType"));
		Assert.Equal("SearchingMatch", Application.loadedLevelName);
	}

	[Fact]
	public void UpgradeSpendsEachPointOnOneStatAndStopsWhenNoneAreLeft()
	{
		// Points available are the fourth field minus the fifth, so 3 - 1 gives x 2. Each upgrade
		// raises the fifth field by one along with its stat.
		Play.Start("CharacterSelector", "Dinnamite=10,10,40,3,1,0,True,0");
		Assert.Equal("x 2", Text("PointsAvailable"));
		Assert.NotNull(Find("Arrow"));
		Assert.Equal("Upgrade_Available", Sprite("UpgradeAttack"));

		Play.Type("click UpgradeAttack");
		Assert.Equal(0.22f, Find("AttackBar").GetComponent<UISprite>().fillAmount, 3);
		Assert.Equal("x 1", Text("PointsAvailable"));
		Assert.Equal("11,10,40,3,2,0,True,0", PlayerPrefs.GetString("Dinnamite"));

		// Life is the third field (40 to 41) and takes the last point. Defense then finds none
		// left, so it stays 10 and its button shows unavailable.
		Play.Type("click UpgradeLife", "click UpgradeDefense");
		Assert.Equal("11,10,41,3,3,0,True,0", PlayerPrefs.GetString("Dinnamite"));
		Assert.Null(Find("Arrow"));
		Assert.Equal("Upgrade_Unavailable", Sprite("UpgradeDefense"));
		Assert.Equal(0.2f, Find("DefenseBar").GetComponent<UISprite>().fillAmount, 3);
	}

	[Fact]
	public void GemsOpenEquipUnequipDeleteAndClose()
	{
		// Socket2 opens nothing here. Socket1 lists one row per stored gem, hides the player
		// panel, and a second click on it closes the inventory.
		Play.Start("CharacterSelector", "PlayerGems=Attack;2|MoreTouches;1|");
		Play.Type("click Socket2", "wait 0.1");
		Assert.Null(Find("Inventory"));

		Play.Type("click Socket1", "wait 0.1");
		Assert.Equal(2, Find("InventoryGrid").transform.childCount);
		Assert.Equal("adds 2 points to the fighter damage.", Find("GemAttack").GetComponentInChildren<UILabel>().text);
		Assert.Null(Find("PlayerPanel"));
		Play.Type("click Socket1", "wait 0.1");
		Assert.Null(Find("Inventory"));

		// Equipping moves the gem's entry from PlayerGems to DinnamiteGems; unequipping appends it
		// back to the end of PlayerGems.
		Play.Type("click Socket1", "wait 0.1", "click EquipAttack", "wait 0.1");
		Assert.Equal(GemTypeToPrefab.GemType.Attack, Find("Socket1").GetComponentInChildren<Gem>().type);
		Assert.Equal("MoreTouches;1|", PlayerPrefs.GetString("PlayerGems"));
		Assert.Equal("Attack;2|", PlayerPrefs.GetString("DinnamiteGems"));

		Play.Type("click Unequip1", "wait 0.1");
		Assert.Null(Find("Socket1").GetComponentInChildren<Gem>());
		Assert.Equal("MoreTouches;1|Attack;2|", PlayerPrefs.GetString("PlayerGems"));
		Assert.Equal("", PlayerPrefs.GetString("DinnamiteGems"));

		Play.Type("click DeleteMoreTouches", "wait 0.1");
		Assert.Equal("Attack;2|", PlayerPrefs.GetString("PlayerGems"));
		Assert.Null(Find("GemMoreTouches"));

		Play.Type("click CloseGems");
		Assert.Null(Find("Inventory"));
		Assert.NotNull(Find("PlayerPanel"));
		Assert.True(Find("Socket2").GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void UnlockedSkinIsWornAndSavedLockedSkinOpensTheBuyPanel()
	{
		// The skins string lists the owned indexes 0 and 2, so only Skin1 is locked. Clicking it
		// opens the buy panel and keeps skin 0 on.
		Play.Start("CharacterSelector", "DinnamiteSkins=0,2,");
		Play.Type("wait 0.1");
		Assert.NotNull(Find("Skin1/Locked"));
		Assert.Null(Find("Skin2/Locked"));

		Play.Type("click Skin1");
		Assert.NotNull(Find("BuyPanel"));
		Assert.Equal("Dinnamite_skin0", Skin());

		Play.Type("click CloseBuy", "click Skin2");
		Assert.Equal("Dinnamite_skin2", Skin());
		Assert.Equal("10,10,40,1,1,0,True,2", PlayerPrefs.GetString("Dinnamite"));
	}

	[Fact]
	public void SkinAndConfirmKeepThePointsSpentSinceTheLastSwipe()
	{
		Play.Start("CharacterSelector", "Dinnamite=10,10,40,3,1,0,True,0", "DinnamiteSkins=0,2,");
		// The final string holds both upgrades, all three spent points and skin 2, so neither the
		// skin save nor Confirm drops the points spent before it.
		Play.Type("wait 0.1", "click UpgradeAttack", "click Skin2", "click UpgradeLife", "click Confirm");
		Assert.Equal("11,10,41,3,3,0,True,2", PlayerPrefs.GetString("Dinnamite"));
	}
}
