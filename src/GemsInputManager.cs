/*
 * Handles gem clicks by state, moving gems between the inventory grid and the character's sockets
 * and keeping both saved lists in step through GemsLoader. Clicking an Inventory gem selects it
 * and marks it Pressed, and clicking it again equips it into the first free unlocked socket.
 * Clicking an equipped (Selected) gem returns it to the inventory. A Deleted gem is removed from
 * the saved inventory along with its container. Only one gem is selected at a time, tracked in
 * _selectedGem.
 */
using UnityEngine;

public class GemsInputManager : MonoBehaviour {

	public GemSocket[] gemSockets;
	private Gem _selectedGem;
	public GameObject GemContainerPrefab;
	public UIGrid playerGemsGrid;
	public GemsLoader GemsLoader;
	public GemsController controller;
	public UILabel descriptionLabel;
	public UIPanel gemsInventoryPanel;

	public void OnClick(GameObject go){
		Gem gem = go.GetComponent<Gem>();
		// Any other state is ignored.
		switch (gem.state){
		case Gem.State.Inventory:
		    this.GemInventoryOnClick(gem);
		    break;
		case Gem.State.Pressed:
			this.GemPressedOnClick (gem);
			break;
		case Gem.State.Selected:
			this.GemSelectedOnClick (gem);
			break;
		case Gem.State.Purchased:
			this.GemPurchasedOnClick (gem);
			break;
		case Gem.State.Deleted:
			this.GemDeletedOnClick (gem);
			break;
		}
	}
	private void GemDeletedOnClick(Gem gem){
		GemsLoader.DeletePlayerGem (gem);

		//Removing the old gem
		DestroyImmediate (gem.gameObject.transform.parent.gameObject);
		// Reposition runs after DestroyImmediate, so the removed container no longer takes a grid
		// slot.
		playerGemsGrid.Reposition ();
	}

	private void GemInventoryOnClick ( Gem pressedGem){
		DeselectGem ();
		SelectGem(pressedGem);
	}
	private void GemPressedOnClick( Gem pressedGem){
		int i = 0;
		bool found = false;
		GemSocket socket = null;
		if (gemSockets.Length > 0) {
			socket = gemSockets[0];
		}
		// The loop stops at the first socket that is empty and unlocked. If there is none, the gem
		// stays in the inventory and stays selected.
		for (; i < gemSockets.Length && !found; ++i){
			socket = gemSockets[i];
			if(socket.Gem == null && socket.Unlocked){
				// The socket gets a clone because the original sits inside its grid container,
				// which is destroyed below.
				GameObject newGem = (GameObject)Instantiate(pressedGem.gameObject, Vector3.zero, Quaternion.identity);
				socket.Gem = newGem.GetComponent<Gem>();
				socket.Gem.Parameter = pressedGem.Parameter;
				socket.Gem.state = Gem.State.Selected;
				socket.Gem.PressedEffect.SetActive(false);
				newGem.GetComponentInChildren<UISprite>().panel = null;
				newGem.transform.parent = socket.transform;
				newGem.transform.localPosition = Vector3.zero;
				newGem.transform.localScale = Vector3.one;
				// Moves the saved entry from the player list to the character list, matched by
				// type and parameter.
				GemsLoader.DeletePlayerGem(pressedGem);
				GemsLoader.SaveCharacterGem(controller.character, pressedGem);
				//Removing the old gem
				DestroyImmediate (pressedGem.transform.parent.gameObject);

				DeselectGem ();
				found = true;
			}
		}
		playerGemsGrid.Reposition ();
	}
	private void GemPurchasedOnClick(Gem pressedGem){
		DeselectGem ();
		SelectGem (pressedGem);
		descriptionLabel.text = pressedGem.description;
	}
	private void GemSelectedOnClick (Gem pressedGem){
		foreach (GemSocket socket in gemSockets) {
			if(socket.Gem == pressedGem){

				// Freeing the socket lets GemPressedOnClick fill it again. The gem is rebuilt as a
				// clone inside a new grid container, and the original is destroyed.
				socket.Gem = null;
				pressedGem.state = Gem.State.Inventory;


				GameObject gemContainer = (GameObject)Instantiate(GemContainerPrefab, Vector3.zero, Quaternion.identity);
				gemContainer.AddComponent<UIDragScrollView>();
				gemContainer.GetComponentInChildren<UILabel>().text = pressedGem.description;
				playerGemsGrid.AddChild(gemContainer.gameObject.transform);
				gemContainer.transform.localScale = Vector3.one;

				GameObject newGem = (GameObject)Instantiate(pressedGem.gameObject, Vector3.zero, Quaternion.identity);
				newGem.GetComponent<Gem>().Parameter = pressedGem.Parameter;
				newGem.GetComponentInChildren<UISprite>().panel = gemsInventoryPanel;
				newGem.transform.parent = gemContainer.transform;
				newGem.transform.localScale = new Vector3(0.8f, 0.8f, 1);
				newGem.transform.localPosition = new Vector3(-163, 16, -10);

				GemsLoader.SavePlayerGem(pressedGem);
				GemsLoader.DeleteCharacterGem(controller.character, pressedGem);
				Destroy (pressedGem.gameObject);
			}

		}

		playerGemsGrid.Reposition ();
	}

	private void DeselectGem ()	{
		if (_selectedGem != null) {
			_selectedGem.PressedEffect.SetActive (false);
			descriptionLabel.text = string.Empty;
			_selectedGem.state = Gem.State.Inventory;
			_selectedGem = null;
		}
	}

	private void SelectGem(Gem gem){
		gem.state = Gem.State.Pressed;
		descriptionLabel.text = gem.description;
		gem.PressedEffect.SetActive(true);
		_selectedGem = gem;
	}
}
