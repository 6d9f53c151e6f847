using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a short feedback text on this object's label (an attack, a combo, a perfect turn) for
/// about a second, then clears it.
/// </summary>
public class LabelFeedback : MonoBehaviour {

	const float SHOW_TIME = 1f;

	private UILabel label;
	// Counts the texts shown, so only the clear of the latest text empties the label.
	private int shown;

	void Awake () {
		label = GetComponent<UILabel>();
	}

	public void ShowFeedbackLabel(string text)
	{
		shown++;
		label.text = text;
		StartCoroutine(ClearLabel(shown));
	}

	IEnumerator ClearLabel(int textShown)
	{
		yield return new WaitForSeconds(SHOW_TIME);
		if(textShown == shown)
		{
			label.text = string.Empty;
		}
	}
}
