using UnityEngine;

/// <summary>
/// The turn timer: counts CurrentValue down from "from" to 0 in seconds, shown on the label as a
/// whole number, and raises onLabelLerpFinished when it reaches 0.
/// </summary>
public class LabelLerpValue : MonoBehaviour {

	public UILabel label;
	public float from;

	public float CurrentValue { get; private set; }

	public delegate void LabelLerpFinished();
	public LabelLerpFinished onLabelLerpFinished;

	private bool lerping;

	public void StartLerp()
	{
		CurrentValue = from;
		lerping = true;
		ShowValue();
	}

	public void AddTime(float time)
	{
		CurrentValue += time;
		if(lerping)
		{
			ShowValue();
		}
	}

	public void StopLerp()
	{
		lerping = false;
	}

	void Update () {
		if(!lerping)
		{
			return;
		}

		CurrentValue = Mathf.Max(0, CurrentValue - Time.deltaTime);
		ShowValue();

		if(CurrentValue <= 0)
		{
			lerping = false;
			if(onLabelLerpFinished != null)
			{
				onLabelLerpFinished();
			}
		}
	}

	void ShowValue()
	{
		label.text = Mathf.CeilToInt(CurrentValue).ToString();
	}
}
