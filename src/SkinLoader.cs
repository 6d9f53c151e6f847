/*
 * Fills its grid object with one selector per skin of the character currently shown. Each selector
 * gets the skin's icon and id, the shared loader, controller and buy panel, and shows its locked
 * panel when the skin is not unlocked. Existing children are cleared first, and the UIGrid is
 * repositioned after all selectors are added.
 */
using UnityEngine;

public class SkinLoader : MonoBehaviour {

	public CharacterLoader characterLoader;
	public SelectCharacterAbstract characterController;

	public GameObject skinSelectorPrefab;
	public GameObject buyPanel;

	public void ResetSkinGrid() {
		for(int i = 0; i < gameObject.transform.childCount; i++) {
			// Unity's Destroy waits until the end of the frame, so GetChild(i) still returns this
			// child and deactivating it hides it right away.
			Destroy (gameObject.transform.GetChild (i).gameObject);
			gameObject.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	public void LoadCharacterSkins() {
		Debug.Log ("loading skins");
		ResetSkinGrid ();
		characterController.characterShown.GetComponent<SkinManager>().skins.ForEach(delegate (Skin skin) {
			GameObject prefab = Instantiate(skinSelectorPrefab);
			
			UI2DSprite icon = prefab.GetComponent<UI2DSprite>();
			SkinSelector skinSelector = prefab.GetComponent<SkinSelector>();

			// Reparenting keeps the world transform, so scale and local position are set
			// afterwards to 2,2,1 and zero.
			prefab.transform.parent = gameObject.transform;
			icon.sprite2D = skin.iconSprite;
			icon.MakePixelPerfect();

			skinSelector.skinId = skin.skinId;
			skinSelector.characterLoader = characterLoader;
			skinSelector.characterController = characterController;
			skinSelector.buyPanel = buyPanel;

			if(!skin.unlocked) {
				skinSelector.lockedSkinPanel.SetActive(true);
			}

			prefab.transform.localScale = new Vector3(2f,2f,1f);
			prefab.transform.localPosition = Vector3.zero;
		});

		gameObject.GetComponent<UIGrid> ().Reposition ();
	}
}
