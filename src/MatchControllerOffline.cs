/*
 * Runs an offline match against a simulated opponent by plugging its own handlers into a shared
 * MatchControllerFunctions. The turn loop runs like this: when player control is enabled, the
 * enemy's defense value is computed in advance. When the player's turn ends, its animations play
 * and then either the match ends or the player's defense begins. When that defense ends, the enemy
 * attacks a second later, and its animations finish by handing control back through
 * EnablePlayerControl. Difficulty and mode come from PlayerPrefs, and survival runs choose the
 * enemy's attack table from its level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using PuppyBackend.Matchmaking;
using PuppyBackend;
using PuppySharedData;
using UnityEngine.SocialPlatforms;

public class MatchControllerOffline : MonoBehaviour 
{
	public enum DifficultyType {Normal, IronFist, OhMyTeeth}
	/// <summary>
	/// Read from the Difficulty PlayerPrefs string in Awake; scales both the enemy's defense and
	/// its choice of attacks.
	/// </summary>
	public DifficultyType Difficulty;

	/// <summary>
	/// Survival win count, loaded from and saved to PlayerPrefs; it is also the score reported when
	/// a survival run is lost.
	/// </summary>
	int survivalPoints;
	int survivalPointsIncreasing;
	public UILabel survivalPointsLabel;
		
	public MatchControllerFunctions matchControllerFunctions;

	#region Override Functions
	
	public void Awake()
	{
		// Offline matches always give the player the first turn.
		PlayerPrefs.SetString("TurnOrder", "First");

		// Enum.Parse throws if the stored string names no DifficultyType member.
		Difficulty = (DifficultyType) System.Enum.Parse(typeof(DifficultyType), PlayerPrefs.GetString("Difficulty", "Normal"));
		survivalPoints = PlayerPrefs.GetInt("SurvivalPoints", 0);

		if(PlayerPrefs.GetString("Mode", "Offline") == "Survival")
		{
			survivalPointsLabel.text = survivalPoints.ToString();
		}
		
		// Assigned in Awake so the handlers are in place before other components' Start methods
		// run.
		matchControllerFunctions.OnEnablePlayerControl = OwnEnablePlayerControl;
		matchControllerFunctions.OnEndPlayerTurn = OwnEndPlayerTurn;
		matchControllerFunctions.OnEndPlayerDefense = OwnEndPlayerDefense;
		matchControllerFunctions.OnAttackCombo = OwnAttackCombo;
		matchControllerFunctions.OnAttackSuccess = OwnAttackSuccess;
		matchControllerFunctions.OnEndMatch = OwnEndMatch;
		matchControllerFunctions.OnInitializeGems = OwnInitializeGems;
		matchControllerFunctions.OnUnloadCharacterGems = OwnUnloadCharacterGems;
	}
	
	public void Update()
	{
	}

	#endregion
	
	public void OwnEnablePlayerControl()
	{
		SimulateEnemyDefense();
	}

	public void OwnEndPlayerTurn()
	{
		matchControllerFunctions.PlayPlayerAnimations(onCompletePlayAnimations);
	}

	public void OwnEndPlayerDefense(bool success)
	{
		// Invoke looks the method up by name, so renaming SimulateEnemyTurn stops the enemy turn
		// without a compile error.
		Invoke("SimulateEnemyTurn", 1f);
	}

	public void OwnAttackCombo(int type)
	{

	}

	public void OwnAttackSuccess(int type)
	{

	}

	public void OwnEndMatch(bool win)
	{
		if(win)
		{
			PlayerPrefs.SetString("Match_Result", "Win");

			if(PlayerPrefs.GetString("Mode", "Offline") == "Survival")
			{
				// Carries the player's remaining life into the next survival match.
				PlayerPrefs.SetFloat("Survival_Life", matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints);

				survivalPoints++;
				PlayerPrefs.SetInt("SurvivalPoints", survivalPoints);
			}
		}
		else
		{
			PlayerPrefs.SetString("Match_Result", "Lose");
			// A loss removes every loaded player gem through the gems loader and clears EnemyGems.
			OwnUnloadCharacterGems();

			if(PlayerPrefs.GetString("Mode", "Offline") == "Survival")
			{
				// Ends the survival run: the carried life is dropped and the win count goes to the
				// leaderboard, with the callback's result ignored.
				PlayerPrefs.DeleteKey("Survival_Life");

				Social.ReportScore(survivalPoints,
				                   "LEADERBOARD_ID_PLACEHOLDER",
				                   (bool success) => {
				});
			}
		}
		
		Debug.Log(PlayerPrefs.GetString("Match_Result"));
		
		StartCoroutine(LoadSceneAsync());
	}

	private IEnumerator LoadSceneAsync()
	{
		AsyncOperation operation = Application.LoadLevelAsync("EndOfMatch");

		// Unity holds loading at progress 0.9 while activation is off, so the loop turns
		// activation back on once that point is reached and then waits for isDone.
		operation.allowSceneActivation = false;

		while(!operation.isDone)
		{
			if(operation.progress >= 0.9f)
			{
				operation.allowSceneActivation = true;
			}
			
			yield return null;
		}
	}

	public void OwnInitializeGems()
	{
		// Each loaded player gem is placed under the player pivot at local (1000, 1000, 100) and
		// marked as owned by the player.
		matchControllerFunctions.playerGems = matchControllerFunctions.gemsLoader.GetCharacterGems(matchControllerFunctions.gameFighterGOP1.GetComponent<Character>());

		if(matchControllerFunctions.playerGems.Count > 0)
		{
			foreach (Gem gem in matchControllerFunctions.playerGems)
			{
				gem.transform.parent = matchControllerFunctions.gameFighterPivotPlayer1.transform;
				gem.transform.localPosition = new Vector3(1000, 1000, 100);
				
				gem.owner = Gem.Owner.Player;
			}	
		}
	}

	public void OwnUnloadCharacterGems()
	{
		// A null or empty playerGems list skips the deletions but still clears EnemyGems.
		if(matchControllerFunctions.playerGems != null && matchControllerFunctions.playerGems.Count > 0)
		{
			foreach (Gem gem in matchControllerFunctions.playerGems)
			{
				matchControllerFunctions.gemsLoader.DeleteCharacterGem(matchControllerFunctions.gameFighterGOP1.GetComponent<Character>(), gem);
			}
		}

		PlayerPrefs.SetString("EnemyGems", string.Empty);
	}

	private void onCompletePlayAnimations()
	{
		// Checked after the player's animations; enemy life at or below zero ends the match as a
		// win after 3 seconds.
		if(matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints <= 0)
		{
			if(PlayerPrefs.GetString("Mode", "Offline") == "Survival")
			{
				// Survival wins heal the player by SURVIVALHEAL.
				matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints += matchControllerFunctions.SURVIVALHEAL;
			}
			StartCoroutine(matchControllerFunctions.EndMatch(true, 3f));

		}
		else
		{
			// Clears the enemy defense used for this attack before the player's defense phase
			// begins.
			matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = 0;
			matchControllerFunctions.ActivateDefense();
		}
	}

	private void SimulateEnemyDefense()
	{
		bool fail = false;

		int count = 1;

		float defenseValue = 0;

		// Defense points per unit of defenseValue: the base plus the per-level amount times the
		// enemy's Defense stat; e.g. base 10, level value 2 and Defense 5 give 20.
		float pointsPerPercent = matchControllerFunctions.BASE_DEFENSE_VALUE;
		pointsPerPercent += matchControllerFunctions.DEFENSE_LEVEL_VALUE * matchControllerFunctions.gameFighterGOP2.GetComponent<Character>().Defense;

		// Chance for each round to continue: 60 for Normal, 70 for IronFist, 80 for OhMyTeeth.
		int percent = 70;
		
		switch (Difficulty)
		{
		case DifficultyType.Normal:
			percent -= 10;
			break;

		case DifficultyType.OhMyTeeth:
			percent += 10;
			break;

		default:
			break;
		}

		while(count <= 4 && !fail)
		{	
			// Integer Random.Range excludes its upper bound, so rolls run from 1 to 99.
			if(Random.Range(1, 100) <= percent)
			{
				int perfectDescThreshold = Random.Range(1, 100);
				
				if(perfectDescThreshold <= 25)
				{
					// A roll of 25 or less adds 0.1 times the round number, e.g. 0.3 in round 3.
					defenseValue += 0.1f * count;
				}
				else if(perfectDescThreshold <= 75)
				{
					// Rolls 26 to 75 add a share falling linearly from 0.98 to 0; e.g. 50 gives 1
					// - 25/100*2 = 0.5. Rolls above 75 end the defense.
					defenseValue += 1 - ((perfectDescThreshold - 25) / 100f * 2f);
				}
				else
				{
					fail = true;
				}
			}
			else 
			{
				fail = true;
			}

			count++;
		}

		Debug.Log("Enemy defense completed: " + defenseValue);

		// Normal halves the result and OhMyTeeth raises it by half; e.g. defenseValue 0.7 with 20
		// points gives 7, 14 or 21.
		switch (Difficulty)
		{
		case DifficultyType.Normal:
			matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = defenseValue * pointsPerPercent * 0.5f;
			break;
			
		case DifficultyType.IronFist:
			matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = defenseValue * pointsPerPercent * 1f;
			break;
			
		case DifficultyType.OhMyTeeth:
			matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = defenseValue * pointsPerPercent * 1.5f;
			break;
			
		default:
			break;
		}
	}

	/// <summary>
	/// Builds the enemy's attack, applies its damage to the player and plays its animations,
	/// passing EnablePlayerControl as the completion callback.
	/// </summary>
	private void SimulateEnemyTurn()
	{
		PuppySharedData.Action action = null;

		Character fighter = matchControllerFunctions.gameFighterGOP2.GetComponent<Character>();

		if(PlayerPrefs.GetString("Mode", "Offline") == "Survival")
		{
			action = SimulateSurvival(fighter);
		}
		else
		{
			switch (Difficulty)
			{
			case DifficultyType.Normal:
				action = SimulateNormal(fighter);
				break;
				
			case DifficultyType.IronFist:
				action = SimulateIron(fighter);
				break;
				
			case DifficultyType.OhMyTeeth:
				action = SimulateMyTeeth(fighter);
				break;
				
			default:
				break;
			}
		}

		matchControllerFunctions.CalculatePlayerDamage(action);
		matchControllerFunctions.PlayEnemyAnimations(action.Animations, matchControllerFunctions.EnablePlayerControl);
	}

	/// <summary>
	/// Normal: 60% a single primary or secondary attack (Random.Range(1, 3) yields 1 or 2), 10% a
	/// double combo, 30% the fallback hit.
	/// </summary>
	private PuppySharedData.Action SimulateNormal(Character fighter)
	{
		PuppySharedData.Action ret = new PuppySharedData.Action();

		//Combos
		int i = Random.Range(0, 100);
		if(i < 60) 
		{
			_GetSingleAttack(fighter, Random.Range(1, 3), ref ret);
		}
		else if(i < 70) 
		{
			_GetDoubleAttack(fighter, ref ret);
		}
		else 
		{
			_GetSingleAttack(fighter, -1, ref ret);
		}

		return ret;
	}

	/// <summary>
	/// IronFist: 50% a single attack of any of the three kinds, 30% double, 15% fallback, 5%
	/// triple.
	/// </summary>
	private PuppySharedData.Action SimulateIron(Character fighter)
	{
		PuppySharedData.Action ret = new PuppySharedData.Action();
		
		//Combos
		int i = Random.Range(0, 100);
		if(i < 50) 
		{
			_GetSingleAttack(fighter, Random.Range(1, 4), ref ret);
		}
		else if(i < 80) 
		{
			_GetDoubleAttack(fighter, ref ret);
		}
		else if(i < 95) 
		{
			_GetSingleAttack(fighter, -1, ref ret);
		}
		else 
		{
			_GetTripleAttack(fighter, ref ret);
		}
		
		return ret;
	}

	/// <summary>
	/// OhMyTeeth: 40% single, 50% double, 5% triple, 5% fallback.
	/// </summary>
	private PuppySharedData.Action SimulateMyTeeth(Character fighter)
	{
		PuppySharedData.Action ret = new PuppySharedData.Action();
		
		//Combos
		int i = Random.Range(0, 100);
		if(i < 40) 
		{
			_GetSingleAttack(fighter, Random.Range(1, 4), ref ret);
		}
		else if(i < 90) 
		{
			_GetDoubleAttack(fighter, ref ret);
		}
		else if(i < 95) 
		{
			_GetTripleAttack(fighter, ref ret);
		}
		else 
		{
			_GetSingleAttack(fighter, -1, ref ret);
		}
		
		return ret;
	}

	/// <summary>
	/// Survival table for level 10 and up. Each level above 10 moves 10 points of chance from
	/// singles to doubles and then from doubles to triples, while the fallback stays at 5%.
	/// </summary>
	private PuppySharedData.Action SimulateDeadly(Character fighter)
	{
		PuppySharedData.Action ret = new PuppySharedData.Action();
		
		//Combos
		int i = Random.Range(0, 100);
		// E.g. level 12 gives 20: rolls 0-4 fallback, 5-24 single, 25-74 double, 75-99 triple.
		// From level 14 singles drop out, and from level 19 only fallback and triple remain.
		int perLevel = (fighter.RealLevel - 10) * 10;

		if(i < 5) 
		{
			_GetSingleAttack(fighter, -1, ref ret);
		}
		else if(perLevel < 40 && i < 45 - perLevel) 
		{
			_GetSingleAttack(fighter, Random.Range(1, 4), ref ret);
		}
		else if(perLevel < 90 && i < 95 - perLevel)
		{
			_GetDoubleAttack(fighter, ref ret);
		}
		else 
		{
			_GetTripleAttack(fighter, ref ret);
		}
		
		return ret;
	}

	/// <summary>
	/// Below level 4 plays like Normal, 4 to 6 like IronFist, 7 to 9 like OhMyTeeth, and 10 and
	/// above use SimulateDeadly.
	/// </summary>
	private PuppySharedData.Action SimulateSurvival(Character fighter)
	{
		if(fighter.RealLevel < 4)
		{
			return SimulateNormal(fighter);
		}
		else if (fighter.RealLevel < 7)
		{
			return SimulateIron(fighter);
		}
		else if (fighter.RealLevel < 10) 
		{
			return SimulateMyTeeth(fighter);
		}
		else 
		{
			return SimulateDeadly(fighter);
		}
	}

	/////////////////
	// Attack Logic
	/////////////////
	
	private void _GetDoubleAttack(Character fighter, ref PuppySharedData.Action action)
	{
		// Combines two different attacks from 1 to 3, writing each one's damage, under a single
		// attack_combo2 animation.
		IList<string> list = new List<string>();
		
		int j = 0; 
		// Starts at 0, outside 1 to 3, so the first pick is always accepted and only a repeated
		// second pick is redrawn.
		int last = 0;
		while(j < 2)			
		{
			int rand = Random.Range(1, 4);	
			while(last == rand) rand = Random.Range(1, 4);	
			last = rand;
			
			j++;
			
			_GetAttackDamage(rand, fighter, ref action);
		}
		
		list.Add("attack_combo2");
		action.Animations = list;
	}

	private void _GetTripleAttack(Character fighter, ref PuppySharedData.Action action)
	{
		IList<string> list = new List<string>();
		
		action.DamagePrimary = fighter.pointsPrimary;
		action.DamageSecondary = fighter.pointsSecondary;
		action.DamageSpecial = fighter.pointsSpecial;
		
		list.Add("attack_combo3");
		
		action.Animations = list;
	}

	/// <summary>
	/// An attack of -1 takes the fallback in _GetAttackDamage, which already sets the attack1
	/// animation, so no list is built here.
	/// </summary>
	private void _GetSingleAttack(Character fighter, int attack, ref PuppySharedData.Action action)
	{
		_GetAttackDamage(attack, fighter, ref action);
		
		if(attack != -1)
		{
			IList<string> list = new List<string>();
			
			list.Add("attack" + attack);
			
			action.Animations = list;
		}
	}

	/// <summary>
	/// Writes only the damage field that matches the attack and leaves the others as they are,
	/// which lets _GetDoubleAttack build up two.
	/// </summary>
	private void _GetAttackDamage(int attack, Character character, ref PuppySharedData.Action action)
	{
		switch(attack)
		{
		case 1:
			action.DamagePrimary = character.pointsPrimary;
			break;
		case 2:
			action.DamageSecondary = character.pointsSecondary;
			break;
		case 3:
			action.DamageSpecial = character.pointsSpecial;
			break;
		// Fallback hit: 1 primary damage, the other two zeroed, and its own attack1 animation.
		default:
			action.DamagePrimary = 1;	
			action.DamageSecondary = 0;
			action.DamageSpecial = 0;
			
			IList<string> list = new List<string>();
			
			list.Add("attack1");
			
			action.Animations = list;
			
			break;
		}
	}
}
