// Stand-in for the NGUI UI library: tweens run in Update on the engine's simulated time, from their start
// value to their end value over `duration` after `delay`, and disable themselves when they finish (as NGUI does).
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay = 0f;
	public float duration = 1f;

	[NonSerialized] float mFactor = 0f;
	[NonSerialized] float mDirection = 1f;
	[NonSerialized] bool mStarted = false;
	[NonSerialized] float mStartTime = 0f;

	// Sets the tweened value for a factor from 0 (start) to 1 (end).
	protected abstract void OnUpdate(float factor);

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		if (!enabled)
		{
			mStarted = false;
			enabled = true;
		}
	}

	void Update()
	{
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = Time.time + delay;
		}
		if (Time.time < mStartTime)
			return;

		if (duration > 0f)
			mFactor += mDirection * Time.deltaTime / duration;
		else
			mFactor = mDirection > 0f ? 1f : 0f;

		bool finished = (mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f);
		if (mFactor > 1f) mFactor = 1f;
		if (mFactor < 0f) mFactor = 0f;
		OnUpdate(mFactor);
		if (finished)
			enabled = false;
	}
}
