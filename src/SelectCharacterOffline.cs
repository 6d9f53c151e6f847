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
		characterLoader.SaveCharacterToPlayerPrefs(characterSelected.type, character);
		Application.LoadLevel("SearchingMatch");
	}
}
