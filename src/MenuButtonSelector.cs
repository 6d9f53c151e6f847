/*
 * Matches the touched button to a scene through their shared index in the parallel buttons and
 * scenes arrays. It then reverse-plays every button's TweenTransform with no delay and loads the
 * scene 0.2 seconds later.
 */
using UnityEngine;
using System.Collections;

public class MenuButtonSelector : MonoBehaviour {

	public GameModeManager GameModeManager;

	public GameObject[] buttons;
	public string[] scenes;

	public void TouchMenuButton(GameObject buttonSelected)
	{
		for(int i = 0; i < buttons.Length; i++)
		{
			// scenes must be at least as long as buttons; an empty scene name leaves that button
			// inert.
			if(buttonSelected.Equals(buttons[i]) && scenes[i] != string.Empty)
			{
				StartCoroutine(NextScene(scenes[i]));
				ReverseButtonsOnOut();
			}
		}
	}

	void ReverseButtonsOnOut()
	{
		foreach (GameObject go in buttons)
		{
			go.GetComponent<TweenTransform>().delay = 0f;
			go.GetComponent<TweenTransform>().PlayReverse();
		}
	}

	IEnumerator NextScene(string scene)
	{
		yield return new WaitForSeconds(0.2f);

		Application.LoadLevel(scene);
	}
}
