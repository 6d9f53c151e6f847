using UnityEngine;

/// <summary>
/// Character selection for online matches. The confirmed character's stats are saved where the
/// online exchange reads them, then the search for an opponent starts.
/// </summary>
public class SelectCharacter : SelectCharacterAbstract
{
	protected override void OwnStart()
	{
		// Nothing to prepare: the online room is opened by the matchmaking scene.
	}

	protected override void OwnConfirmCharacter()
	{
		// As saved: the upgrades and the skin chosen since the last swipe are there, not in character.
		characterLoader.SaveCharacterToPlayerPrefs(characterSelected.type, characterLoader.LoadFromPlayerPrefs(characterSelected.type));
		Application.LoadLevel("SearchingMatch");
	}
}
