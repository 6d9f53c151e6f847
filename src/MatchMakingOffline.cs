/*
 * Picks and prepares the next opponent once the player's character has loaded, following the
 * "Mode" preference. In Offline mode, the number of entries in "enemiesWon" sets fixed stops
 * (Bonus after three entries, Moolk after five); otherwise it picks a random opponent that is
 * neither already recorded nor the player's own type, and falls back to Moolk when none is left.
 * Survival mode draws any opponent other than the last one. The chosen opponent gets levelled
 * stats and a skin that differs from the player's when the types match. It is then saved to
 * preferences and appended to "enemiesWon", and the "Bonus" or "Game" scene is loaded.
 */
using UnityEngine;
using Puppycode.Util;

public class MatchMakingOffline : MonoBehaviour {

	private CharacterTypeToPrefab.CharacterType characterSelected;
	private string enemiesWon;

	public MatchmakingFunctions matchmakingFunctions;

	protected void Awake() {
		characterSelected = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType> ("PlayerCharacterType");

		matchmakingFunctions.OnPlayerCharacterLoaded = SelectNextCombat;
	}

	public void SelectNextCombat(Character playerCharacter) {
		enemiesWon = PlayerPrefs.GetString ("enemiesWon", string.Empty);

		if (PlayerPrefs.GetString ("Mode", "Offline") == "Offline") {
			// In Offline mode, Void means no unbeaten opponent is left, which leads to the Moolk
			// branch below.
			CharacterTypeToPrefab.CharacterType oponentType = HasAvailableMatch(true);

			if (oponentType != CharacterTypeToPrefab.CharacterType.Void && oponentType != CharacterTypeToPrefab.CharacterType.Bonus) {
				CreateEnemyCharacter (oponentType, playerCharacter);
				matchmakingFunctions.LoadGameFighterOponent(oponentType);

				LaunchCombat (oponentType);
			}else {
				//No more battles in History

				//Bonus mode
				if(oponentType == CharacterTypeToPrefab.CharacterType.Bonus) {

					CreateEnemyCharacter(oponentType, playerCharacter);
					matchmakingFunctions.LoadGameFighterOponent(oponentType);
					
					LaunchCombat (oponentType);
				} else {

					//Boss Character
					oponentType = CharacterTypeToPrefab.CharacterType.Moolk;
					CreateEnemyCharacter(oponentType, playerCharacter);
					matchmakingFunctions.LoadGameFighterOponent(oponentType);
					
					LaunchCombat (oponentType);
				}
			}
		} else if(PlayerPrefs.GetString ("Mode", "") == "Survival") {
			// Only a regular opponent starts a Survival match; a Void result starts nothing.
			CharacterTypeToPrefab.CharacterType oponentType = HasAvailableMatch(false);
			
			if (oponentType != CharacterTypeToPrefab.CharacterType.Void&& oponentType != CharacterTypeToPrefab.CharacterType.Bonus) {
				CreateEnemyCharacter (oponentType, playerCharacter);
				matchmakingFunctions.LoadGameFighterOponent(oponentType);
				
				LaunchCombat (oponentType, true);
			}
		}

	}

	private void LaunchCombat(CharacterTypeToPrefab.CharacterType oponentType, bool randomizeScenery = false) {
		string enemiesWon = PlayerPrefs.GetString ("enemiesWon", string.Empty);
		
		// Each name gets a leading comma, so "" becomes ",Moolk"; Bonus rounds are recorded as
		// well and count toward the stops in HasAvailableMatch.
		enemiesWon = enemiesWon + "," + System.Enum.GetName (typeof(CharacterTypeToPrefab.CharacterType), oponentType);
		PlayerPrefs.SetString ("enemiesWon", enemiesWon);
		PlayerPrefs.Save ();

		if (oponentType == CharacterTypeToPrefab.CharacterType.Bonus) {
			matchmakingFunctions.panelBonus.gameObject.SetActive(true);
			matchmakingFunctions.panelCentral.gameObject.SetActive(false);
			StartCoroutine(matchmakingFunctions.LoadFighterChangeScene(oponentType, "Bonus"));
		}else{
			StartCoroutine(matchmakingFunctions.LoadFighterChangeScene(oponentType, "Game"));
		}
	}

	private void CreateEnemyCharacter(CharacterTypeToPrefab.CharacterType type, Character playerCharacter) {
		// Counts the entries already recorded: ",A,B" splits into three parts, giving 2, and an
		// empty string gives 0.
		int searches = PlayerPrefs.GetString ("enemiesWon", string.Empty).Split (new char[] {','}).Length-1;
		
		Debug.Log ("Loading enemy: "+type);
		Character character = matchmakingFunctions.typeToPrefab.CloneCharacterComponentFromPrefab (type);
		Debug.Log ("Enemy loaded: "+character.characterName);

		if (type != CharacterTypeToPrefab.CharacterType.Bonus) {
			if(PlayerPrefs.GetString("Mode", "Offline") == "Offline") {
				// The level is entries plus one up to four entries, then equals the entry count; 0
				// entries gives level 1, 3 gives 4, 4 gives 4 and 5 gives 5.
				character.RealLevel = searches + 1;

				if(searches > 3) {
					character.RealLevel = searches;
				}
			}else if(PlayerPrefs.GetString("Mode", "Offline") == "Survival") {
				character.RealLevel = searches + 1;
			}
			
			Debug.Log ("Generating stats for enemy level " + character.RealLevel);
			// Each level adds one point to Attack, Defense or Life, chosen with equal chance since
			// Range over ints excludes 3.
			for (int i = 0; i < character.RealLevel; i++) {
				int randomSelection = Random.Range (0,3);
				switch(randomSelection) {
				case 0:
					character.Attack++;
					break;
				case 1:
					character.Defense++;
					break;
				case 2:
					character.Life++;
					break;
				}
			}
		}
		
		//Change skin if the same as player
		if (characterSelected == type && playerCharacter.SelectedSkin == character.SelectedSkin) {
			// If both use skin 1, the enemy gets skin 2; for any other shared skin, it gets skin
			// 1.
			if (playerCharacter.SelectedSkin != 1) {
				character.SelectedSkin = 1;
			} else if (playerCharacter.SelectedSkin != 2) {
				character.SelectedSkin = 2;
			}		
		}
		
		Debug.Log ("Saving enemy");
		//Call prefab->JSon and save to Prefs
		matchmakingFunctions.characterLoader.SaveEnemyToPlayerPrefs (character);
		PuppyPlayerPrefs.Serialize ("EnemyCharacterType", type);
	}

	private CharacterTypeToPrefab.CharacterType HasAvailableMatch(bool historyMode) {
		CharacterTypeToPrefab.CharacterType myType;
		System.Array myArray = System.Enum.GetValues (typeof(CharacterTypeToPrefab.CharacterType));

		string playerCharType = System.Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), characterSelected);
		
		CharacterTypeToPrefab.CharacterType oponent = CharacterTypeToPrefab.CharacterType.Void;
		try {
			// Any exception while reading the last enemy type leaves oponent as Void.
			oponent = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType> ("EnemyCharacterType");
		} catch{
		}

		int searches = PlayerPrefs.GetString ("enemiesWon", string.Empty).Split (new char[] {','}).Length-1;
		if (historyMode) {
			// In Offline mode, the 4th match (three entries) is always Bonus and the 6th is always
			// Moolk; other counts fall through to a random draw.
			if(searches == 3) {
				return CharacterTypeToPrefab.CharacterType.Bonus;
			}else if(searches == 5) {
				return CharacterTypeToPrefab.CharacterType.Moolk;
			}
		}

		//Get Random Match 
		bool found = false;
		// Loops until a match is found or every candidate has been drawn and excluded.
		System.Collections.Generic.HashSet<CharacterTypeToPrefab.CharacterType> drawn = new System.Collections.Generic.HashSet<CharacterTypeToPrefab.CharacterType>();
		// Only the first Length-3 enum values can be drawn, because Range's int upper bound is
		// exclusive; the loop ends once every one of them has been drawn at least once.
		while (!found && drawn.Count < myArray.Length -3) {
			myType = (CharacterTypeToPrefab.CharacterType)myArray.GetValue(Random.Range(0, myArray.Length -3));
			drawn.Add(myType);
			string strType = myType.ToString();

			//Don't return boss or bertocar
			if(myType != CharacterTypeToPrefab.CharacterType.Moolk && myType != CharacterTypeToPrefab.CharacterType.Bonus) {
				// Contains is a substring test on the comma-joined list of recorded names.
				if (historyMode && !enemiesWon.Contains (strType) && strType != playerCharType) {
					found = true;
					
					return myType;
				} else if ((!historyMode) && myType != oponent) {
					found = true;
					return myType;
				}
			}
		}

		return CharacterTypeToPrefab.CharacterType.Void;
	}
}
