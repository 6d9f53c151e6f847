/*
 * Drives a turn countdown through a LabelLerpValue. The overloads set the start value, 30 unless
 * given, and start the lerp after a delay via Invoke by method name. Every frame the object moves
 * to z -100 while the value is below 11 and to z 100 otherwise.
 */
using UnityEngine;

public class TurnTimmer : MonoBehaviour {

	public LabelLerpValue labelLerp;
	UILabel label;

	MatchControllerFunctions matchController;

	// Use this for initialization
	void Start () {
		if(labelLerp == null)
		{
			labelLerp = GetComponent<LabelLerpValue>();
			Debug.LogWarning("labelLerp has not been referenced in the editor");
		}

		label = labelLerp.label;
	}

	void Update () 
	{
		var currentValue = labelLerp.CurrentValue;

		// E.g. 10.9 puts the timer at z -100; 11 puts it back at z 100.
		if(currentValue < 11)
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -100);
		}
		else
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 100);
		}
	}

	public void StartTurnTimmer()
	{
		labelLerp.StartLerp();
	}

	public void StartTurnTimmer(float delay)
	{
		labelLerp.from = 30;
		Invoke("StartTurnTimmer", delay);
	}

	public void StartTurnTimmer(float delay, float time)
	{
		labelLerp.from = time;
		Invoke("StartTurnTimmer", delay);
	}

	public void AddTime(float time)
	{
		labelLerp.AddTime(time);
	}

	public void StopTurnTummer()
	{
		labelLerp.StopLerp();
	}
}
