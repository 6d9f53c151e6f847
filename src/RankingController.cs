/*
 * On Start, runs the server script "RankingTop" and, on success, builds one list row per returned
 * string. Each string is split on "-separator-": the first part goes to the row's own label after
 * its index, and the second to the next label in its hierarchy. Rows are added to the grid and
 * scaled to one, then the grid is repositioned. Any exception, such as a response that is not a
 * string array, is logged and stops the build.
 */
using UnityEngine;
using System;

using PuppyBackend.Users;
using PuppyBackend.Util;

public class RankingController : MonoBehaviour {

	private ScriptManager _scriptManager;

	public GameObject RankingItem;
	public UIGrid Grid;

	// Use this for initialization
	void Start () {
		_scriptManager = gameObject.AddComponent<ScriptManager> ();
		
		_scriptManager.RunScript ("RankingTop", new object[1],
		 delegate(object response) {
			ResponseRanking(response);
		}, 
		 delegate(System.Object error) {
			Debug.LogError("Something has gone wrong");
		});
	}

	public void ResponseRanking(System.Object response) {
		try {
			string[] array = ((string[])response);
			
			for (int i = 0; i < array.Length; i++) {
				string[] data = array [i].Split (new string[] {
					"-separator-"
				}, StringSplitOptions.None);
				
				GameObject rankingElement = (GameObject)Instantiate (RankingItem, Vector3.zero, Quaternion.identity);
				
				// Indexes start at 0, so "abc-separator-1200" as the first entry shows "0 - abc"
				// and "1200".
				rankingElement.GetComponent<UILabel> ().text = i + " - " + data[0];
				// Index 1 is used because GetComponentsInChildren lists the row's own label first.
				rankingElement.GetComponentsInChildren<UILabel> ()[1].text = data[1];
				
				Grid.AddChild (rankingElement.transform);
				rankingElement.transform.localScale = Vector3.one;
			}

			Grid.Reposition ();
		}catch(System.Exception e) {
			Debug.LogException(e);
		}
	}
}
