using UnityEngine;

/// <summary>
/// An item of the skin grid. Clicking an unlocked skin puts it on the shown character and saves it
/// as the character's skin; clicking a locked one opens the buy panel.
/// </summary>
public class SkinSelector : MonoBehaviour {

	public int skinId;
	public CharacterLoader characterLoader;
	public SelectCharacterAbstract characterController;
	public GameObject buyPanel;
	public GameObject lockedSkinPanel;

	public void OnClick()
	{
		SkinManager skinManager = characterController.characterShown.GetComponent<SkinManager>();
		Skin skin = skinManager.skins.Find(x => x.skinId == skinId);

		if(skin != null && skin.unlocked)
		{
			// The saved record, not the one shown since the last swipe: points spent since then stay.
			Character character = characterLoader.LoadFromPlayerPrefs(characterController.characterSelected.type);
			character.SelectedSkin = skinId;
			characterLoader.SaveCharacterToPlayerPrefs(character.Type, character);
			// The upgrader reloads it, so its next point keeps this skin.
			characterController.characterLevelUpgrader.OnCharacterChanged(true);
			skinManager.UpdateSkin(skinId);
		}
		else
		{
			buyPanel.SetActive(true);
		}
	}
}
