/*
 * The first click enables the position tweens on MessageBackground, alpha tweens on it and its
 * children, its height tween and this object's own TweenPosition. After that, the pressed flag
 * makes clicks do nothing.
 */
using UnityEngine;

public class MessageButtonClick : MonoBehaviour {

	public GameObject MessageBackground;
	private bool pressed = false;

	public void OnClick()
	{
		if(!pressed)
		{
			TweenPosition[] tweenPositions = MessageBackground.GetComponents<TweenPosition>();
			foreach (TweenPosition tweenPosition in tweenPositions)
			{
				tweenPosition.enabled = true;
			}

			TweenAlpha[] tweenAlphas = MessageBackground.GetComponentsInChildren<TweenAlpha>();
			foreach(TweenAlpha tweenAlpha in tweenAlphas)
			{
				tweenAlpha.enabled = true;
			}

			MessageBackground.GetComponent<TweenHeight>().enabled = true;

			GetComponent<TweenPosition>().enabled = true;

			pressed = true;
		}
		else
		{

		}
	}
}
