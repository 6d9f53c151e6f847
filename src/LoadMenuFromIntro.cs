/*
 * Loads the scene named by SceneToLoad whenever LoadMenu is called.
 */
using UnityEngine;

public class LoadMenuFromIntro : MonoBehaviour {

	public string SceneToLoad;

	public void LoadMenu(){
		Application.LoadLevel(SceneToLoad);
	}

}
