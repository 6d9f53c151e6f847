using UnityEngine;

public class MessageButtonClick : MonoBehaviour {

	public GameObject MessageBackground;
	private bool pressed = false;

	public void OnClick()
	{
		// Opens the message panel only on the first click; later clicks do nothing.
		if(!pressed)
		{
			TweenPosition[] tps = MessageBackground.GetComponents<TweenPosition>();
			foreach (TweenPosition tp in tps)
			{
				tp.enabled = true;
			}

			TweenAlpha[] tas = MessageBackground.GetComponentsInChildren<TweenAlpha>();
			foreach(TweenAlpha ta in tas)
			{
				ta.enabled = true;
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
