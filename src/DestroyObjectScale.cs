/*
 * Waits startDelay seconds, turns off the collider, then destroys the object time seconds later;
 * each enable starts this countdown again.
 */
using UnityEngine;
using System.Collections;

public class DestroyObjectScale : MonoBehaviour {

    public float startDelay, time;

    void OnEnable()
    {
        StartCoroutine(ScaleAndDestroy());
    }

	IEnumerator ScaleAndDestroy () {
        yield return new WaitForSeconds(startDelay);
        GetComponent<Collider>().enabled = false;
        Destroy(gameObject, time);
    }
}
