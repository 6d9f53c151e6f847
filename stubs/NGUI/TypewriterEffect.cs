// Stand-in for the NGUI UI library: reveals its UILabel's text a few characters at a time on the engine's
// simulated time; Finish shows the whole text at once. onFinished (if set) is called once the text is complete.
using System;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	const int charsPerSecond = 20;
	public Action onFinished;

	[NonSerialized] UILabel mLabel;
	[NonSerialized] string mFullText;
	[NonSerialized] float mShown;
	[NonSerialized] bool mFinished;

	void OnEnable()
	{
		mFullText = null;
		mFinished = false;
	}

	void Update()
	{
		if (mFinished)
			return;
		if (mFullText == null)
		{
			mLabel = GetComponent<UILabel>();
			if (mLabel == null)
				return;
			mFullText = mLabel.text;
			mShown = 0f;
		}
		mShown += Time.deltaTime * charsPerSecond;
		int count = Mathf.Min((int)mShown, mFullText.Length);
		mLabel.text = mFullText.Substring(0, count);
		if (count >= mFullText.Length)
			Complete();
	}

	public void Finish()
	{
		if (mFinished)
			return;
		if (mLabel != null)
			mLabel.text = mFullText;
		Complete();
	}

	void Complete()
	{
		mLabel = null;
		mFinished = true;
		enabled = false;
		if (onFinished != null)
			onFinished();
	}
}
