/*
 * Relays equip, unequip and delete actions to GemsInputManager, setting the gem's state first
 * because that manager picks its handler from the state alone.
 */
using UnityEngine;

public class GemClickListener : MonoBehaviour {

	private void OnClick(Gem gem){
		// The manager is looked up on every click, and if the scene has none the click is dropped.
		GemsInputManager gemsInputManager = FindObjectOfType<GemsInputManager> ();
		if (gemsInputManager != null) {
			gemsInputManager.OnClick (gem.gameObject);
		}
	}
	public void EquipGem(GameObject gemContainer){

		Gem gem = GetComponentInChildren <Gem> ();
		gem.gameObject.GetComponentInChildren <UISprite> ().panel = null;
		gem.state = Gem.State.Pressed;
		OnClick (gem);
	}
	public void UnequipGem(Gem gem){
		if (gem != null) {
			gem.state = Gem.State.Selected;
			OnClick (gem);
		}
	}
	public void DeleteGem(GameObject go){
		Gem gem = go.GetComponentInChildren <Gem> ();
		gem.state = Gem.State.Deleted;
		OnClick (gem);
	}
}
