/*
 * Shows a countdown for a given number of seconds: the label shows how many remain, and the
 * sprite's radial fill drains from full to empty once per second, then refills. Each cycle posts a
 * Wwise countdown event, with a different event on the last cycle.
 */
using UnityEngine;
using System.Collections;
using Puppycode.Util;
using PuppyBackend.Users;

public class RememberSlider : MonoBehaviour {
	
	float secondsToWait;
	float secondsElapsed;

	public UILabel rememberLabel;
	public UISprite rememberSprite;

	public void SetRememberSliderValues(float secondsToWait) {
		secondsElapsed = 0;
		this.secondsToWait = secondsToWait;

		rememberLabel.text = (secondsToWait - secondsElapsed).ToString();

		StartCoroutine (ReduceRadialSlider ());
	}
	
	private IEnumerator ReduceRadialSlider() {
		// Runs secondsToWait cycles. Each cycle drains the fill over about one second, then
		// resets it.
		for (int i = 0; i < secondsToWait; i++) {
			float tparam = 0f;
			
			// Lerp clamps its parameter, so the fill reaches 0 after about one second of frame
			// time; a fill that starts below 0.01 ends the cycle at once.
			while (rememberSprite.fillAmount >= 0.01) {
				tparam += Time.deltaTime;
				rememberSprite.fillAmount = Mathf.Lerp (1f, 0f, tparam);
				yield return null;
			}
			
			//Wwise - Countdowns
			if(i == secondsToWait - 1) {
				AkSoundEngine.PostEvent("Play_Menu_Countdown1", gameObject);
			}else {
				AkSoundEngine.PostEvent("Play_Menu_Countdown10to2", gameObject);
			}

			secondsElapsed ++;
			
			rememberSprite.fillAmount = 1f;
			// With secondsToWait 3, the label reads 3 at the start, then 2, 1 and 0 after each
			// cycle.
			rememberLabel.text = (secondsToWait - secondsElapsed).ToString();
			yield return null;
		}
	}
}
