using UnityEngine;

/// <summary>
/// Pressing Escape, which is the Android back button in Unity, leaves this scene.
/// </summary>
public class AndroidBackScene : MonoBehaviour {

    public string SceneToLoad;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The sentinel "__QUIT__" exits the app instead of loading a scene.
            if(SceneToLoad == "__QUIT__")
            {
                Application.Quit();
            }
            else
            {
                Application.LoadLevel(SceneToLoad);
            }
        }
	}
}
