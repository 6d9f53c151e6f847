using UnityEngine;

/// <summary>
/// Character selection for story and survival matches. The confirmed character is saved, then the
/// next opponent is chosen in the matchmaking scene.
/// </summary>
public class SelectCharacterOffline : SelectCharacterAbstract
{
	protected override void OwnStart()
	{
		// Nothing to prepare: the opponent is chosen by the matchmaking scene.
	}

	protected override void OwnConfirmCharacter()
	{
		// As saved: the upgrades and the skin chosen since the last swipe are there, not in character.
		characterLoader.SaveCharacterToPlayerPrefs(characterSelected.type, characterLoader.LoadFromPlayerPrefs(characterSelected.type));
		Application.LoadLevel("SearchingMatch");
	}
}
