/*
 * Sets up the gem sockets for a character. It unlocks sockets by level, clears gems left in them,
 * and then places the character's saved gems into the sockets in order. HideGemsPanel closes the
 * inventory panel through socket 0.
 */
using UnityEngine;

public class GemsController : MonoBehaviour {

	public Character character;

	private int _gemsSocketsUnlocked;

	public GemSocket[] GemsSocket;

	public string[] gemsNames;
	public UISprite shadowSprite;

	public GemsLoader GemsLoader;

	public UILabel gemDescription;

	public SwiperController swiperController;

	public void Initialize(Character character, GameObject gemsParent){


		// This is integer division, so levels 0 to 9 unlock 1 socket and level 25 unlocks 3.
		_gemsSocketsUnlocked = character.RealLevel / 10 + 1;
		
		foreach (GemSocket gemSock in GemsSocket) {
			if (gemSock.transform.childCount > 0) {
				Destroy (gemSock.transform.GetChild (0).gameObject);
			}
		}
		for (int i = 0; i < GemsSocket.Length; ++i) {
			GemsSocket[i].Initialize(shadowSprite, GemsLoader);
			if( i < _gemsSocketsUnlocked){
				GemsSocket[i].Unlocked = true;
			}else{
				GemsSocket[i].Unlocked = false;
			}
		}

		Gem[] gems = GemsLoader.GetCharacterGems (character).ToArray ();
		// Gem i goes to socket i whatever its lock state, so the saved list must not be longer
		// than GemsSocket.
		for (int i = 0; i < gems.Length; ++i) {
			GemsSocket[i].Gem = gems[i];
			gems[i].transform.parent = GemsSocket[i].transform;
			GemsSocket[i].Used = true;
			gems[i].transform.localPosition = new Vector3(0, 0, -10f);
			gems[i].transform.localScale = Vector3.one;
			gems[i].state = Gem.State.Selected;
			gems[i].GetComponentInChildren<UISprite>().depth = 10;
		}
	}


	public void HideGemsPanel(){
		foreach (GemSocket gem in GemsSocket) {
			gem.GetComponent<BoxCollider2D>().enabled = true;
		}
		GemsSocket [0].ForceQuitOnClick ();

	}
	public void DoNothing () {
		Debug.Log ("Doing nothing");
	}

}
