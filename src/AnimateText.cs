/*
 * Shows four texts on a label in turn, half a second each, until a successful online match turns
 * the whole object off.
 */
using UnityEngine;
using System.Collections;

public class AnimateText : MonoBehaviour {
    public string text1, text2, text3, text4;
    public UILabel label;
    private bool showing = true;

	// Use this for initialization
	void Start () {
        StartCoroutine("AnimateLabel");
        // Subscribes only when a MatchmakingOnline exists in the scene; otherwise the texts keep
        // cycling for as long as the object stays active.
        if (FindObjectOfType<MatchmakingOnline>() != null)
        {
            FindObjectOfType<MatchmakingOnline>().successListener += Deactivate;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator AnimateLabel()
    {
        // showing is not set false in this class, so the loop ends only when the object is
        // deactivated; one full cycle of four texts takes two seconds.
        while(showing)
        {
            label.text = text1;
            yield return new WaitForSeconds(0.5f);
            label.text = text2;
            yield return new WaitForSeconds(0.5f);
            label.text = text3;
            yield return new WaitForSeconds(0.5f);
            label.text = text4;
            yield return new WaitForSeconds(0.5f);
        }
    }

    void Deactivate(object[] response)
    {
        this.gameObject.SetActive(false);
    }
}
