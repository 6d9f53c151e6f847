/*
 * Runs a timed bonus round: Awake stores the enemy type as Bonus, starts a one-second countdown
 * and replaces the match controller's end-of-turn, end-of-match and gem-setup hooks with its own.
 * After each player turn the animations play, then the turn's damage goes to the opponent's
 * BonusBertoCar, and the match ends as a win once the opponent's life is spent; otherwise control
 * returns to the player. When the countdown reaches zero, the opponent's remaining life decides
 * the result. The end hook stores the result and loads the end scene.
 */
using UnityEngine;
using System.Collections;
using Puppycode.Util;

public class BonusModeOffline : MonoBehaviour {
	
	//Timer
	public float BonusTime;

	public MatchControllerFunctions matchControllerFunctions;

	public UILabel TimeLabel;

	public void Awake() {
		PuppyPlayerPrefs.Serialize ("EnemyCharacterType", CharacterTypeToPrefab.CharacterType.Bonus);
	
		StartCoroutine (DecreaseTimer ());

		matchControllerFunctions.OnEndPlayerTurn = OwnEndPlayerTurn;
		matchControllerFunctions.OnEndMatch = OwnEndMatch;
		matchControllerFunctions.OnInitializeGems = OwnInitializeGems;
	}

	public void OwnEndPlayerTurn(){
		matchControllerFunctions.PlayPlayerAnimations (AfterPlayerAnimations);
	}

	public void AfterPlayerAnimations(){
		// Only a positive total is passed on, so a turn with zero damage leaves the opponent's
		// life unchanged.
		if (matchControllerFunctions.variables.totalDamage > 0) {
			matchControllerFunctions.gameFighterGOP2.GetComponent<BonusBertoCar> ().UpdateLife (matchControllerFunctions.variables.totalDamage);
		}

		//GANA EL JUGADOR
		if (matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter> ().LifePoints <= 0) {
			StartCoroutine (matchControllerFunctions.EndMatch (true, 3));
		} else {

			Debug.Log("Enabling attack panel");
			matchControllerFunctions.EnablePlayerControl();
		}
	}

	public void OwnEndMatch(bool win) {
		if (win) {
			PlayerPrefs.SetString ("Match_Result", "Win");
		} else {
			// A loss in this mode is stored as "BonusLose", not as a plain loss string.
			PlayerPrefs.SetString ("Match_Result", "BonusLose");
		}
	
		Application.LoadLevel ("EndOfMatch");
	}

	public void OwnInitializeGems() {
	}

	/// <summary>
	/// Runs only when the timer expires: the match counts as a win only if the opponent's life is
	/// already at or below zero.
	/// </summary>
	private void AnalizeEndMatch() {
		if (matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter> ().LifePoints > 0) {
			StartCoroutine (matchControllerFunctions.EndMatch (false, 2));
		} else {
			StartCoroutine (matchControllerFunctions.EndMatch (true, 2));
		}
	}

	private IEnumerator DecreaseTimer() {
		while (BonusTime > 0) {
			// The cast truncates any fraction; with BonusTime 3 the label shows 3, 2, 1 a second
			// apart, then "0" below.
			TimeLabel.text = ((int)BonusTime).ToString ();
			BonusTime--;

			yield return new WaitForSeconds (1);
		}
		//Time is 0
		TimeLabel.text = "0";
		AnalizeEndMatch ();
	}
}
