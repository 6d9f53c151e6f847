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
		characterLoader.SaveCharacterToPlayerPrefs(characterSelected.type, character);
		Application.LoadLevel("SearchingMatch");
	}
}
