// Stand-in for Puppycode, the game maker's utility library (a working replacement): plays animator states one
// after another, waiting each clip's length (scaled by the animator's speed), and calls back. The result is a
// coroutine: nothing happens until it is passed to StartCoroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Puppycode.Puppy2D
{
	public static class AnimatorExtensions
	{
		public static IEnumerator PlayWithOptions(this Animator animator, string animation, Action onComplete)
		{
			return PlayAll(animator, new string[] { animation }, null, onComplete);
		}

		// afterFirst, afterSecond and afterThird are called once each of the first three animations has played.
		public static IEnumerator PlayWithOptions(this Animator animator, IList<string> animations, Action afterFirst, Action afterSecond, Action afterThird, Action onComplete)
		{
			return PlayAll(animator, animations, new Action[] { afterFirst, afterSecond, afterThird }, onComplete);
		}

		static IEnumerator PlayAll(Animator animator, IList<string> animations, Action[] afterEach, Action onComplete)
		{
			// The caller may clear its list in onComplete, so play from a copy.
			List<string> states = animations != null ? new List<string>(animations) : new List<string>();
			for (int i = 0; i < states.Count; i++)
			{
				if (animator == null)
					yield break;
				animator.Play(states[i]);
				AnimationClip clip = animator.Clip(states[i]);
				float length = clip == null ? 0f : clip.length;
				float played = 0f;
				while (played < length)
				{
					yield return null;
					if (animator == null)
						yield break;
					played += Time.deltaTime * animator.speed;
				}
				if (afterEach != null && i < afterEach.Length && afterEach[i] != null)
					afterEach[i]();
			}
			if (onComplete != null)
				onComplete();
		}
	}
}
