/*
 * Scales the slider evenly from its foreground width: a width of 350 gives 0.53 and 700 gives
 * 1.06.
 */
using UnityEngine;
using System;

public class GlowTilesAttackSlider : MonoBehaviour {

	void Start () {
		float size = Convert.ToSingle(gameObject.GetComponent<UISlider>().foregroundWidget.width * 0.53 / 350.0);
		gameObject.GetComponent<UISlider>().transform.localScale = new Vector3(size, size, 1);
	}

}
