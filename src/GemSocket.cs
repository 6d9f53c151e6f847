/*
 * One equipment slot whose click toggles the gem inventory panel. On an unlocked slot, the first
 * click dims the screen, turns off swiping and every socket's collider, and fills playerGemsGrid
 * with one container per gem from the player's saved list. The next click destroys those
 * containers and brings back the panel and swiping, while locked slots ignore clicks. Initialize
 * must run first so the sprite, loader and controller references exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class GemSocket : MonoBehaviour {

	private bool unlocked;
	/// <summary>
	/// Setting this also swaps the sprite between the unlocked and locked box images.
	/// </summary>
	public bool Unlocked {
		get {
			return unlocked;
		}
		set {
			unlocked = value;
			if(unlocked){
				sprite.spriteName = "BoxGema";
			}else{
				sprite.spriteName = "BoxGema_Bloqueada";
			}
		}
	}

	public bool Used {
		get;
		set;
	}
	public GameObject PlayerPanel;
	public Gem Gem;
	private bool pressed;
	private UISprite shadowSprite;
	public UISprite sprite;

	public UIGrid playerGemsGrid;
	private GemsLoader _gemsLoader;
	private GemsController controller;
	public GameObject GemContainerPrefab;

	public void Initialize (UISprite shadowSprite, GemsLoader gemsLoader){
		pressed = false;
		this.shadowSprite = shadowSprite;
		sprite = GetComponent<UISprite>();
		_gemsLoader = gemsLoader;
		controller = FindObjectOfType<GemsController> ();
		this.Gem = gameObject.GetComponent<Gem> ();
	}
	public void OnClick(){
		if (!pressed && Unlocked) {
			pressed = true;
			shadowSprite.gameObject.SetActive(true);
			controller.swiperController.enabled = false;
			controller.character = FindObjectOfType<Character>();
			PlayerPanel.SetActive(false);
			// The colliders stay off until GemsController.HideGemsPanel turns them back on,
			// because the closing branch below leaves them off.
			foreach (GemSocket gem in controller.GemsSocket) {
				gem.GetComponent<BoxCollider2D>().enabled = false;
			}
			List<Gem> gems = this._gemsLoader.LoadPlayerGems ();
			foreach (Gem gem in gems) {
				GameObject gemContainer = (GameObject)Instantiate(GemContainerPrefab, Vector3.zero, Quaternion.identity);
				playerGemsGrid.AddChild(gemContainer.gameObject.transform);
				gemContainer.transform.localScale = Vector3.one;
				NGUITools.AddMissingComponent<UIDragScrollView>(gemContainer);
				gemContainer.GetComponentInChildren<UILabel>().text = gem.description;
				// Parenting the gem to its container places it in the grid row beside its
				// description label.
				gem.transform.parent = gemContainer.transform;
				gem.GetComponentInChildren<UIWidget>().depth = 4;
				gem.transform.localPosition = new Vector3(-163, 16, -10);
				gem.transform.localScale = new Vector3(0.8f, 0.8f, 1);
			}
			playerGemsGrid.Reposition();
		} else if (pressed && Unlocked) {
			pressed = false;
			foreach (Transform child in playerGemsGrid.GetChildList()) {
				Destroy (child.gameObject);
			}
			playerGemsGrid.Reposition();
			shadowSprite.gameObject.SetActive(false);
			PlayerPanel.SetActive(true);
			controller.swiperController.enabled = true;

		}
	}

	public void ForceQuitOnClick(){
		// Writing the backing field skips the sprite swap and makes OnClick take the closing
		// branch.
		pressed = true;
		unlocked = true;
		OnClick ();
	}

	public void SetSprite(Gem.Category gemType) {
		sprite.spriteName = System.Enum.GetName (typeof(Gem.Category), gemType);
	}

	public void SetGem (Gem gem) {
		Gem = gem;
	}
	
}
