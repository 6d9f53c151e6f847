/*
 * Spawns moving lines without end: a vertical line every second and a horizontal one every half
 * second. Each line is parented to this object, given a constant rigidbody velocity and destroyed
 * after three seconds. One random coordinate sets both where the line crosses and which side it
 * starts from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RandomLinesController : MonoBehaviour {
	
	IList<GameObject> _vertical;
	IList<GameObject> _horizontal;

	public GameObject verticalSprite;
	public GameObject horizontalSprite;

	private System.Random _rand;

	private void Start () {

		_vertical = new List<GameObject>();
		_horizontal = new List<GameObject>();

		_rand = new System.Random ();

		StartCoroutine (MoveLinesVertical());
		StartCoroutine (MoveLinesHorizontal ());
	}

	IEnumerator MoveLinesVertical(){

		while (true) {
			
			yield return new WaitForSeconds (1f);

			GameObject go = null;
		
			float randomPosition = UnityEngine.Random.Range(-1f, 1f);
			// The remainder keeps the sign of randomPosition (e.g. -0.5 gives -2.5 % 2 = -0.5). So
			// negative positions start at y -5 and move up, while zero and positive ones start at
			// y 20 and move down.
			float result = (randomPosition / 0.2f) % 2;

			if(result < 0.0){
				go = Instantiate(verticalSprite, new Vector3(randomPosition, -5f, 1f), Quaternion.identity) as GameObject;

				go.transform.parent = gameObject.transform;
				// Spawned at z 1, but each line ends up at world z 0 once parented.
				go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, 0);

				// Moves up at 10 units per second; the other branch moves down at the same speed.
				go.GetComponent<Rigidbody2D>().velocity = Vector2.up * 10;
			}else{
				go = Instantiate(verticalSprite, new Vector3(randomPosition, 20f, 1f), Quaternion.identity) as GameObject;

				go.transform.parent = gameObject.transform;
				go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, 0);

				go.GetComponent<Rigidbody2D>().velocity = -Vector2.up * 10;
			}

			// Assigning through material creates a separate material instance per line, set to 60%
			// alpha, and destroyed with the line.
			go.GetComponent<SpriteRenderer>().material.color = new Color(1f, 1f, 1f, 0.6f);

			Destroy (go.GetComponent<SpriteRenderer>().material, 3f);
			Destroy (go, 3f);

		}

	}

	IEnumerator MoveLinesHorizontal(){
			
		while (true) {

			yield return new WaitForSeconds (0.5f);

			GameObject go = null;

			float randomPosition = UnityEngine.Random.Range(-2f, 2f);
			// Same sign test: negative positions start at x -10 and move right at 6 units per
			// second, the rest start at x 5 and move left.
			float result = (randomPosition / 0.2f) % 2;

			if(result < 0.0){
				go = Instantiate(horizontalSprite, new Vector3(-10f, randomPosition, 1f), Quaternion.identity) as GameObject;
				
				go.transform.parent = gameObject.transform;
				go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, 0);

				go.GetComponent<Rigidbody2D>().velocity = Vector2.right * 6;

			}else{
				go = Instantiate(horizontalSprite, new Vector3(5f, randomPosition, 1f), Quaternion.identity) as GameObject;
				
				go.transform.parent = gameObject.transform;
				go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, 0);

				go.GetComponent<Rigidbody2D>().velocity = -Vector2.right * 6;
			}

			// Horizontal lines never touch their material, so only the object is destroyed.
			Destroy(go, 3f);
		}
	}
}
