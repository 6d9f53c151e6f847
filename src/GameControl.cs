using UnityEngine;

/// <summary>
/// Holds the touches left in the player's attack turn and starts the match once the scene is set.
/// </summary>
public class GameControl : MonoBehaviour {

	public int touchCounter;

	// The grid and the first patterns are made in their own Start, so the first turn can begin here.
	void Start () {
		FindObjectOfType<MatchControllerFunctions>().EvaluateTurnOrder();
	}
}
