using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Puppycode.Util;
using Puppycode.Puppy2D;
using UnityEngine;

using Debug = UnityEngine.Debug;

/// <summary>
/// Match controller.
/// </summary>
public class MatchControllerFunctions : MonoBehaviour
{

	public MovementsGenerator movementsGenerator;
	public Variables variables;
	public GameControl gameControl;
	public Grid grid;
	public bool _showOnAttacks;

	public bool _matchEnded = false;
	public bool _turnEnded = false;
	public GameObject gameFighterGOP1 { get; set; }

	public GameObject gameFighterPivotPlayer1;
	public GameObject gameFighterPivotPlayer2;

	public GameObject gameFighterGOP2 { get; set; }

	public UISlider playerLifeSlider;
	public UISlider playerDarkLifeSlider;
	public UISlider enemyLifeSlider;
	public UISlider enemyDarkLifeSlider;
	public UISlider playerDefenseSlider;
	public UISlider enemyDefenseSlider;

	protected float _damagePrimary = 0;
	protected float _damageSecondary = 0;
	protected float _damageSpecial = 0;

	protected IList<string> _animations = new List<string>();

	protected int _currentTurn = 0;
	public int CurrentTurn { get { return _currentTurn; } }

    private bool panelHidden;

    public UISprite thinkingSprite;
	public GameObject koSprite;

	public CharacterTypeToPrefab typeToPrefab;
	public CharacterLoader characterLoader;
   
    protected int lastPositionRevealed;

    public LabelFeedback labelFeedback;
	public DefenseController defenseController;
    public GameObject playerLabel;
    public GameObject enemyLabel;
    public GameObject TouchesLabel;
	private GameObject background;
	public GemsLoader gemsLoader;
	public List<Gem> playerGems;
	public List<Gem> enemyGems;
	protected float expMatch = 0;
	protected float moneyMatch = 0;

	public GameModeManager gameModeManager;
    public TweenPosition CoverTweenEnter;
    public TweenPosition CoverTweenExit;
	public ShakeEffect shakeEffect;
	protected Character characterPlayer;
	protected Character characterEnemy;
	public TurnTimmer turnTimmer;
	public PlayerStatistics playerStatistics;
	private Stopwatch _turnStopWatch = new Stopwatch();
	private Stopwatch _defenseCompleted = new Stopwatch();


	public int MatchId { get; set; }

	public int MAXTOUCHS = 10;
	public float SURVIVALHEAL = 3f;

	public float ATTACK_LEVEL_VALUE = 0.5f;
	public float LIFE_LEVEL_VALUE = 0.5f;

	public float DEFENSE_LEVEL_VALUE = 0.5f; 
	public float BASE_DEFENSE_VALUE = 2f;
	private bool defenseTurn = false;
	private bool attackTurn = false;

	public Boolean Playing { get { return variables.playing; } }

	public delegate void MatchControllerBeginMatchEvent(Gem.Owner attacker, ref int param);
	public MatchControllerBeginMatchEvent beginMatchListener;

	public delegate void MatchControllerEndMatchEvent(Gem.Owner attacker, ref float exp, ref float money);
	public MatchControllerEndMatchEvent endMatchListener;

	public enum BlockAttackType { Primary = 0, Secondary, Special, Any }

	/// <summary>
	/// The dictionary and both damage figures are passed by reference, so listeners can replace
	/// them.
	/// </summary>
	public delegate void MatchControllerBeforeDamageEvent(Gem.Owner attacker, ref float param, ref float param2, bool shouldExecute, ref IDictionary<BlockAttackType, float> attackTypes);
	public MatchControllerBeforeDamageEvent beforeDamageListener;

	public delegate void MatchControllerAfterDamageEvent(Gem.Owner attacker, ref float lifepoints, ref float damage, ref bool deathBlowSaviorUsed);
	public MatchControllerAfterDamageEvent afterDamageListener;

	public delegate void OnEndPlayerTurnEvent();
	public OnEndPlayerTurnEvent OnEndPlayerTurn;

	public delegate void OnEndPlayerDefenseEvent(bool success);
	public OnEndPlayerDefenseEvent OnEndPlayerDefense;

	public delegate void OnDefenseHitEvent(float distance);
	public OnDefenseHitEvent OnDefenseHit;

	public delegate void OnAttackHitEvent(int type);
	public OnAttackHitEvent OnAttackHit;

	public delegate void OnAttackSuccessEvent(int type);
	public OnAttackSuccessEvent OnAttackSuccess;

	public delegate void OnAttackComboEvent(int type);
	public OnAttackComboEvent OnAttackCombo;

	public delegate void OnEnablePlayerControlEvent();
	public OnEnablePlayerControlEvent OnEnablePlayerControl;

	public delegate void OnEndMatchEvent(bool win);
	public OnEndMatchEvent OnEndMatch;

	public delegate void OnInitializeGemsEvent();
	public OnInitializeGemsEvent OnInitializeGems;

	public delegate void OnUnloadCharacterGemsEvent();
	public OnUnloadCharacterGemsEvent OnUnloadCharacterGems;

	public BackgroundRandomizer backgroundRandomizer;

	protected enum ComboLabelMessage { Single = 0, Combo, Perfect }
	private int attacksFailed = 0;

	public void Awake () {
		if(turnTimmer != null){
			turnTimmer.labelLerp.onLabelLerpFinished += EndTurnTimer;
		}

        _matchEnded = false;
        _turnEnded = false;
        _currentTurn = 1;
        lastPositionRevealed = -1;

        LoadBattleScene ();
		if(OnInitializeGems != null){OnInitializeGems();}
		if(OnUnloadCharacterGems != null){OnUnloadCharacterGems();}



		if(beginMatchListener != null){
			// Listeners may change MAXTOUCHS through the ref parameter. This must run before the
			// touch counter is seeded on the next line, or the adjusted limit would not apply this
			// match.
			beginMatchListener(Gem.Owner.Player,ref MAXTOUCHS);
		}
		gameControl.touchCounter = MAXTOUCHS;
	}

	private void Update ()
	{
#if UNITY_EDITOR
		if (Input.GetKeyDown (KeyCode.W)) {
			StartCoroutine (EndMatch (true, 3f));
		}
		if (Input.GetKeyDown (KeyCode.L)) {
			StartCoroutine (EndMatch (false, 3f));
		}
#endif
		if (!_matchEnded) {
            if (variables.playing) {
                if (variables.showingBattleGrid) {
					if(gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints > 0){
		            	// _turnEnded makes sure the end-of-turn coroutine starts only once, even
		            	// though Update keeps seeing a zero touch counter every frame until the
		            	// turn flips.
		            	if (gameControl.touchCounter == 0 && !_turnEnded) {

							_turnEnded = true;
							StartCoroutine(WaitAndEndPlayerTurn(1f));
						} else {
							if (Input.GetMouseButtonUp(0) && !_showOnAttacks && gameControl.touchCounter > 0) {

								Vector3 clickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
								RaycastHit2D hit = Physics2D.Raycast(clickPosition, Vector2.zero);

								if (hit.collider != null) {
									if (hit.collider.gameObject.GetComponent<Tile>() != null) {
										// Tiles that are already pressed are ignored, so revealing
										// the same tile twice does not spend a touch.
										if (!hit.collider.gameObject.GetComponent<Tile>().Pressed) {

											CheckForMovement(hit.collider.gameObject);
											gameControl.touchCounter--;
											TouchesLabel.GetComponent<UILabel>().text = gameControl.touchCounter.ToString()+"/"+MAXTOUCHS;
										}
									}
								}
							}
						}
					}else{
						_matchEnded = true;
						StartCoroutine(EndMatch(false));
					}
				}
			}
		}
	}

    private void LoadBattleScene ()
    {
        LoadGameFighterPlayer1 ();
        LoadGameFighterOponent ();
        LoadBackground ();
        AnchorBackground ();
    }

	protected void LoadGameFighterPlayer1 ()
    {
		CharacterTypeToPrefab.CharacterType playerType = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
        // The player prefab and stats come from the type stored under PlayerCharacterType. Stats
        // are copied onto the instance's Character before life is initialized from them.
        gameFighterGOP1 = Instantiate (typeToPrefab.GetCharacterPrefab(playerType));

        Character player1 = characterLoader.LoadFromPlayerPrefs (playerType);
        characterPlayer = gameFighterGOP1.GetComponent<Character> ();
        characterPlayer.Attack = player1.Attack;
        characterPlayer.Defense = player1.Defense;
        characterPlayer.Life = player1.Life;
        characterPlayer.RealLevel = player1.RealLevel;
        characterPlayer.Experience = player1.Experience;
		characterPlayer.UpgradedLevel = player1.UpgradedLevel;
		characterPlayer.SelectedSkin = player1.SelectedSkin;

        gameFighterGOP1.transform.parent = gameFighterPivotPlayer1.transform;
		PlayerFighter player = gameFighterGOP1.GetComponent (typeof(PlayerFighter)) as PlayerFighter;
		player.lifebar = playerLifeSlider;
		player.darklifebar = playerDarkLifeSlider;
		player.defenseBar = playerDefenseSlider;
		// Starting life is Life scaled by LIFE_LEVEL_VALUE. For example, Life 40 gives 20 life
		// points.
		player.InitializeLife(characterPlayer.Life * LIFE_LEVEL_VALUE);
		// In Survival mode the carried-over life replaces the freshly initialized life. If nothing
		// is stored, the initialized value stays.
		if(PlayerPrefs.GetString("Mode","Offline").Equals("Survival")){
			player.LifePoints = PlayerPrefs.GetFloat("Survival_Life",player.LifePoints);
		}
        gameFighterGOP1.GetComponent<AnimationTransitioner> ().variables = variables;
	    gameFighterGOP1.transform.localScale = new Vector3 (1, 1, 1);
        gameFighterGOP1.transform.position = gameFighterPivotPlayer1.transform.position;
		gameFighterGOP1.GetComponent<SkinManager>().UpdateSkin(-1);
			
        playerLabel.GetComponent<UILabel>().text = typeToPrefab.GetCharsFromType(playerType).name;
    }

	protected void LoadGameFighterOponent()
    {
		CharacterTypeToPrefab.CharacterType enemyType = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("EnemyCharacterType");
		gameFighterGOP2 = Instantiate (typeToPrefab.GetCharacterPrefab(enemyType));
    	characterEnemy = gameFighterGOP2.GetComponent<Character> ();
		Character player2 = characterLoader.LoadEnemyFromPlayerPrefs (enemyType);
    	

		characterEnemy = gameFighterGOP2.GetComponent<Character> ();
		characterEnemy.Attack = player2.Attack;
		characterEnemy.Defense = player2.Defense;
		characterEnemy.Life = player2.Life;
		characterEnemy.RealLevel = player2.RealLevel;
		characterEnemy.Experience = player2.Experience;
		characterEnemy.UpgradedLevel = player2.UpgradedLevel;
		characterEnemy.SelectedSkin = player2.SelectedSkin;

		gameFighterGOP2.transform.parent = gameFighterPivotPlayer2.transform;
		PlayerFighter enemy = gameFighterGOP2.GetComponent (typeof(PlayerFighter)) as PlayerFighter;
		enemy.lifebar = enemyLifeSlider;
		enemy.darklifebar = enemyDarkLifeSlider;
		enemy.defenseBar = enemyDefenseSlider;
		enemy.InitializeLife(characterEnemy.Life * LIFE_LEVEL_VALUE);
		gameFighterGOP2.GetComponent<AnimationTransitioner> ().variables = variables;
		gameFighterGOP2.transform.position = gameFighterPivotPlayer2.transform.position;
		// Bonus enemies are pushed to z -5 within the pivot.
		if(enemyType == CharacterTypeToPrefab.CharacterType.Bonus){
			gameFighterGOP2.transform.localScale = new Vector3 (1, 1, 1);
			gameFighterGOP2.transform.localPosition = new Vector3 (gameFighterGOP2.transform.localPosition.x, gameFighterGOP2.transform.localPosition.y, -5);	
		}else{
			gameFighterGOP2.transform.localScale = new Vector3 (1, 1, 1);	
		}
		gameFighterGOP2.GetComponent<SkinManager>().UpdateSkin(-1);

        enemyLabel.GetComponent<UILabel>().text = typeToPrefab.GetCharsFromType(enemyType).name;
	}

    private void LoadBackground ()
    {
	if(PlayerPrefs.GetString("Mode","Offline").Equals("Offline")){
			// In Offline mode the arena comes from the enemy character. In every other mode a
			// random background is used.
			background = Instantiate (gameFighterGOP2.GetComponent<Character> ().background);
		}else{
			background = Instantiate (backgroundRandomizer.GetRandomBackground());
		}
        background.transform.parent = gameFighterPivotPlayer2.transform.parent;
        background.transform.localPosition = background.transform.parent.position;
        background.transform.localScale = background.transform.parent.localScale;
    }

    private void AnchorBackground ()
    {
        UIWidget widget = background.GetComponent<UIWidget> ();
        widget.SetAnchor (widget.gameObject.transform.parent.gameObject, 0, 0, 0, 0);
    }
		
	public void EvaluateTurnOrder(){
		// Any TurnOrder value other than "First" starts the player on defense.
		if(PlayerPrefs.GetString("TurnOrder").Equals("First")){
			TouchesLabel.GetComponent<UILabel>().text = MAXTOUCHS+"/"+MAXTOUCHS;
			variables.playing = true;
			_turnStopWatch.Reset();
			_turnStopWatch.Start();
			if(turnTimmer!=null){
				// An attack turn allows 30 seconds and a defense turn 6, matching
				// EnablePlayerControl and ActivateDefense.
				turnTimmer.StartTurnTimmer(2, 30);
			}
			CoverTweenExit.ResetToBeginning ();
			CoverTweenExit.PlayForward();
            panelHidden = false;
			attackTurn = true;

		}else{
			variables.playing = false;
			defenseTurn = true;
			CoverTweenExit.ResetToBeginning ();
			CoverTweenExit.PlayForward();
            panelHidden = false;
			TouchesLabel.GetComponent<UILabel>().text = Localization.Localize("DEF");
			defenseController.gameObject.SetActive(true);
			_turnStopWatch.Reset();
			_turnStopWatch.Start();
			if(turnTimmer!=null){
				turnTimmer.StartTurnTimmer(0, 6);
			}
		}
	}

	public void DefenseEnded(bool success){

		float movDefense = defenseController.TotalDefenseBonus;
		CoverTweenEnter.ResetToBeginning ();
		CoverTweenEnter.PlayForward();
		panelHidden = true;
		defenseTurn = false;
		_turnStopWatch.Stop();
		playerStatistics.increaseData("TimePlayed",_turnStopWatch.Elapsed.Seconds); 


		if(turnTimmer!=null){
			turnTimmer.StopTurnTummer();
			turnTimmer.labelLerp.label.text = string.Empty;
		}
		if(success){
			playerStatistics.increaseData("DefenseCompletedCount");
			// For example, BASE_DEFENSE_VALUE 2 plus 0.5 * Defense 8 gives 6. That is then scaled
			// by the bonus gathered from the defense movements, so a zero bonus gives a defense
			// value of 0.
			float totalBonus = BASE_DEFENSE_VALUE+(DEFENSE_LEVEL_VALUE * gameFighterGOP1.GetComponent<Character>().Defense);
			totalBonus *= movDefense;
			gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue = totalBonus;
		}else{
            playerStatistics.increaseData("DefenseFailedCount");
        }
		if(OnEndPlayerDefense != null){
			OnEndPlayerDefense(success);
		}
	}

	public float DefenseHit(float distanceFromCenter){
		float accuracy = 0;
		float movDefense = defenseController.TotalDefenseBonus;

		if(turnTimmer!=null){
			turnTimmer.AddTime(1);
		}
		playerStatistics.increaseData("DefenseHits");

		// Accuracy is full inside 0.25, falls linearly to zero at 0.75, and is zero beyond. For
		// example, a distance of 0.5 gives 1 - 0.25 * 2 = 0.5.
		if(distanceFromCenter < .25f){
			accuracy = 1;
		}else if(distanceFromCenter < .75f){
			accuracy = 1-(distanceFromCenter-.25f)*2;
		}else{
			accuracy = 0f;
		}
	
		float totalBonus = BASE_DEFENSE_VALUE+(DEFENSE_LEVEL_VALUE * gameFighterGOP1.GetComponent<Character>().Defense);
		// The defense value is only written while the player is below full life.
		if(gameFighterGOP1.GetComponent<PlayerFighter>().totalLifePoints > gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints){
			gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue = totalBonus * movDefense;
		}
		Debug.Log("accuracy: "+accuracy);
		if(OnDefenseHit != null){
			OnDefenseHit(distanceFromCenter);
		}
		return accuracy;
	}

	public void AttackHit(int type){
        if (type != -1) {
            playerStatistics.increaseData("Attack" + type + "Tiles");
        } else {
            playerStatistics.increaseData("FailedTiles");
            attacksFailed++;
        }
		if(OnAttackHit != null){
			OnAttackHit(type);
		}

	}

	public void AttackSuccess(int type){
		playerStatistics.increaseData("Attack"+type+"Counter");
		if(OnAttackSuccess != null){
			OnAttackSuccess(type);
		}
	}

	public void AttackCombo(int type){
		if(type == 1){
			playerStatistics.increaseData("DoubleComboCounter");
		}else if(type == 2){
			playerStatistics.increaseData("TripleComboCounter");
		}
		if(OnAttackCombo != null){
			OnAttackCombo(type);
		}
	}
		
	private void CheckForMovement(GameObject gObject)
    {
        String animationToSet;
        Tile tile = gObject.GetComponent<Tile>();

        // Gets all predecessor movements
        variables.movementPrimary = PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movementPrimary");
        variables.movementSecondary = PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movementSecondary");
        variables.movementSpecial = PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movementSpecial");

        int position = gObject.GetComponent<Tile>().Position;
        lastPositionRevealed = position;

        // A position is checked against Primary first, then Secondary, then Special. A position
        // listed in more than one pattern counts only for the first match.
        if (variables.movementPrimary.Contains(position))
        {
            animationToSet = "Icono_Primary";
            variables.counterPrimary++;
			AttackHit(1);
        }
        else if (variables.movementSecondary.Contains(position))
        {
            animationToSet = "Icono_Secondary";
            variables.counterSecondary++;
			AttackHit(2);
		}
        else if (variables.movementSpecial.Contains(position))
        {
            animationToSet = "Icono_Special";
            variables.counterSpecial++;
			AttackHit(3);
		}
        else
        {
            animationToSet = "Icono_Error";
			AttackHit(-1);
        }
        

        StartCoroutine(tile.FlipTile(variables, animationToSet));

        CheckCounters(tile);
    }

    protected void CheckCounters(Tile tile)
    {
        // A counter equal to its pattern's point count means every tile of that pattern has been
        // revealed. The counter is then set to -1, which marks the pattern as completed for this
        // turn. CalculateAnimations and CalculateEnemyDamage test for exactly -1, and the marker
        // stops the branch from firing again on later touches.
        if (variables.counterPrimary == variables.pointsPrimary)
        {
            FlashCombo(variables.movementPrimary);
			AttackSuccess(1);

			// The label depends on whether the other patterns already carry the -1 completion
			// marker. This counter is only changed after the label is chosen.
			if((variables.counterSecondary == -1) ^ (variables.counterSpecial == -1))
            {
                ShowNumberOfCombo(ComboLabelMessage.Combo);
            }
            else if (variables.counterSecondary == -1 && variables.counterSpecial == -1)
            {
                ShowNumberOfCombo(ComboLabelMessage.Perfect);

            }
            else
            {
                ShowNumberOfCombo(ComboLabelMessage.Single);
            }
            variables.counterPrimary = -1;
        }
        
        if (variables.counterSecondary == variables.pointsSecondary)
        {
            FlashCombo(variables.movementSecondary);

			AttackSuccess(2);

            // Set before the label check, but the check below reads only the other two counters,
            // so the order does not change the label.
            variables.counterSecondary = -1;

            if ((variables.counterPrimary == -1) ^ (variables.counterSpecial == -1))
            {
                ShowNumberOfCombo(ComboLabelMessage.Combo);
            }
            else if (variables.counterPrimary == -1 && variables.counterSpecial == -1)
            {
                ShowNumberOfCombo(ComboLabelMessage.Perfect);
            }
            else
            {
                ShowNumberOfCombo(ComboLabelMessage.Single);
            }
        }

        if (variables.counterSpecial == variables.pointsSpecial)
        {
            FlashCombo(variables.movementSpecial);

			AttackSuccess(3);

			variables.counterSpecial = -1;

            if ((variables.counterSecondary == -1) ^ (variables.counterPrimary == -1))
            {
                ShowNumberOfCombo(ComboLabelMessage.Combo);
            }
            else if (variables.counterSecondary == -1 && variables.counterPrimary == -1)
            {
                ShowNumberOfCombo(ComboLabelMessage.Perfect);
            }
            else 
            {
                ShowNumberOfCombo(ComboLabelMessage.Single);
            }
        }
    }

    protected void ShowNumberOfCombo(ComboLabelMessage message)
    {
        string feedbackText = string.Empty;

        if (message == ComboLabelMessage.Combo)
        {
            feedbackText = " +1 "+Localization.Localize("ATTACK")+"\n +1 "+Localization.Localize("COMBO");
			AttackCombo(1);
        }
        else if(message == ComboLabelMessage.Perfect)
        {
			feedbackText = Localization.Localize("PERFECT");
			AttackCombo(2);
		}
        else
        {
            feedbackText =  " +1 "+Localization.Localize("ATTACK");

        }
        labelFeedback.ShowFeedbackLabel (feedbackText);


    }

	protected void FlashCombo(IList<int> movement){
		foreach(int num in movement){
			StartCoroutine(grid.FlashCombo(num));
		}
		AkSoundEngine.PostEvent("Play_Interface_Attack3", gameObject);
	}

    void EndTurnTimer () 
    {
		// When the timer runs out during defense, the defense counts as failed. During attack it
		// ends the turn immediately, unless the touches already ended it.
		if(defenseTurn){
			DefenseEnded(false);
		}else if (attackTurn && !_turnEnded)
        {
            _turnEnded = true;
            StartCoroutine(WaitAndEndPlayerTurn(0f));
        }
    }
		
    protected IEnumerator WaitAndEndPlayerTurn(float delay = 0f)
    {
        _turnStopWatch.Stop();
        playerStatistics.increaseData("TurnsPlayed");
        if (turnTimmer != null) turnTimmer.StopTurnTummer();
        playerStatistics.increaseData("TimePlayed",_turnStopWatch.Elapsed.Seconds); 
        attackTurn = false;
        // The statistics and timer are settled before any delay, so a late timer event cannot
        // record the same turn twice.
        if (delay > 0) yield return new WaitForSeconds (delay);
        CoverTweenEnter.ResetToBeginning ();
        CoverTweenEnter.PlayForward();
		panelHidden = true;
        // Gives the cover tween time to close before damage and animations begin.
        yield return new WaitForSeconds (1);
        EndPlayerTurn ();
    }

	public void ActivateDefense(){
		
		// Defense only starts while the enemy is alive, so a killing blow skips straight past the
		// defense phase.
		if(defenseController != null && gameModeManager != null && gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints>0){
			grid.RemoveGrid();
			defenseTurn = true;
			CoverTweenExit.ResetToBeginning ();
			CoverTweenExit.PlayForward();
            panelHidden = false;
			TouchesLabel.GetComponent<UILabel>().text = Localization.Localize("DEF");
			defenseController.gameObject.SetActive(true);
			_turnStopWatch.Reset();
			_turnStopWatch.Start();
			if(turnTimmer!=null){
				turnTimmer.StartTurnTimmer(0, 6);
			}
		}
	}



    void EndPlayerTurn ()
    {
        // The touch budget is refilled here, before damage is computed, so the next attack turn
        // starts full.
        gameControl.touchCounter = MAXTOUCHS;
        CalculateEnemyDamage (gameFighterGOP2);
        CalculateAnimations ();

		// As many failed tiles as MAXTOUCHS: every touch of the turn missed.
		if(attacksFailed >= MAXTOUCHS){
			SocialFunctions.IncrementAchievement(SocialFunctions.Achievements.Fail_all_one_turn,1);
		}
		// Reset every turn so the achievement counts misses within a single turn only.
		attacksFailed = 0;
		if(OnEndPlayerTurn != null){
			OnEndPlayerTurn();
		}
        _turnEnded = false;
        variables.playing = false;
		_damagePrimary = 0f;
		_damageSecondary = 0f;
		_damageSpecial = 0f;
    }

    protected void CalculateAnimations ()
    {
        // Relies on the -1 completion marker set in CheckCounters. These counters are only reset
        // to 0 later, by RestartMovements.
        if (variables.counterPrimary == -1)
        {
            _animations.Add("attack1");
			Debug.Log("Adding animation: attack1");
        }
        if (variables.counterSecondary == -1)
        {
            _animations.Add("attack2");
			Debug.Log("Adding animation: attack2");

		}
        if (variables.counterSpecial == -1)
        {
            _animations.Add("attack3");
			Debug.Log("Adding animation: attack3");

		}

        // All three patterns collapse into one combo animation. Two patterns collapse into the
        // two-hit combo, and a single pattern keeps its own animation.
        if (_animations.Count == 3)
        {
            _animations.Clear();
            _animations.Add("attack_combo3");
			Debug.Log("Adding animation: attack_combo3");

			SocialFunctions.IncrementAchievement(SocialFunctions.Achievements.perfect_one_turn,1);
        }
        else if (_animations.Count == 2)
        {
            _animations.Clear();
            _animations.Add("attack_combo2");
			Debug.Log("Adding animation: attack_combo2");

		}
		
    }

	public void CalculatePlayerDamage (PuppySharedData.Action enemyAction)
	{
		bool deathBlowSaviorUsed = false;
		float baseDamage = 0;  
		bool dataInPlayed = false;
		// Same scheme as CalculateEnemyDamage: each damaging type adds one, so the bonus is the
		// number of damaging types minus one. Zero damaging types clamp to a bonus of 0.
		float totalCounter = -1;

		IDictionary<BlockAttackType,float> attackTypes = new Dictionary<BlockAttackType, float>();
		if(enemyAction.DamagePrimary > 0){
			totalCounter++;
			baseDamage += enemyAction.DamagePrimary;
			dataInPlayed = true;
			// Any holds the first positive damage in the order Primary, Secondary, Special. Later
			// types only add it if it is still absent, because Add throws on a duplicate key.
			attackTypes.Add(BlockAttackType.Primary,enemyAction.DamagePrimary);
			attackTypes.Add(BlockAttackType.Any,enemyAction.DamagePrimary);
		}
		if(enemyAction.DamageSecondary > 0){
			totalCounter++;
			baseDamage += enemyAction.DamageSecondary;
			dataInPlayed = true;
			attackTypes.Add(BlockAttackType.Secondary,enemyAction.DamageSecondary);
			if(!attackTypes.ContainsKey(BlockAttackType.Any)){attackTypes.Add(BlockAttackType.Any,enemyAction.DamageSecondary);}
		}
		if(enemyAction.DamageSpecial > 0){
			totalCounter++;
			baseDamage += enemyAction.DamageSpecial;
			dataInPlayed = true;
			attackTypes.Add(BlockAttackType.Special,enemyAction.DamageSpecial);
			if(!attackTypes.ContainsKey(BlockAttackType.Any)){attackTypes.Add(BlockAttackType.Any,enemyAction.DamageSpecial);}
		}

		// Clamps the bonus when no type did damage, so baseDamage is not reduced by one.
		if(totalCounter < 0){totalCounter = 0;}
		baseDamage +=totalCounter;
        baseDamage += characterEnemy.Attack * ATTACK_LEVEL_VALUE;

        if (baseDamage < 0) baseDamage = 0;
		if(beforeDamageListener != null){
			// Listeners receive the damage and bonus by reference and may rewrite them. Only the
			// value left after this call becomes totalDamage.
			beforeDamageListener(Gem.Owner.Enemy,ref baseDamage,ref totalCounter,dataInPlayed,ref attackTypes);
		}
		variables.totalDamage = baseDamage;
        
		float tempLifepoints = gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints;

		if(afterDamageListener != null){
			// Life is applied through the listener, which receives a copy of the life points by
			// reference. The fighter's own value is not written back here.
			afterDamageListener(Gem.Owner.Enemy,ref tempLifepoints,ref variables.totalDamage,ref deathBlowSaviorUsed);
		}
    }

    protected void CalculateEnemyDamage (GameObject currentEnemyFighter)
    {
		bool deathBlowSaviorUsed = false;
		float baseDamage = 0;  
		// Starts at -1 so the combo bonus equals the number of completed patterns minus one,
		// clamped at zero below. For example, patterns worth 3, 4 and 5 all completed give 12 + 2,
		// plus Attack * ATTACK_LEVEL_VALUE (10 * 0.5 = 5), for a base damage of 19.
		float movementPointsReward = -1;
		bool dataInPlayed = false;
		IDictionary<BlockAttackType,float> attackTypes = new Dictionary<BlockAttackType, float>();
        if (variables.counterPrimary == -1)
        {
			movementPointsReward++;
			dataInPlayed = true;
			_damagePrimary = variables.pointsPrimary;
			baseDamage += variables.pointsPrimary;
			attackTypes.Add(BlockAttackType.Primary,variables.pointsPrimary);
			// Any holds the damage of the first completed type, checked in the order Primary,
			// Secondary, Special. The later ContainsKey checks keep Dictionary.Add from throwing
			// on a duplicate key.
			attackTypes.Add(BlockAttackType.Any,variables.pointsPrimary);
        }
		if (variables.counterSecondary == -1)
        {
			movementPointsReward++;
			dataInPlayed = true;
			_damageSecondary = variables.pointsSecondary;
			baseDamage += variables.pointsSecondary;
			attackTypes.Add(BlockAttackType.Secondary,variables.pointsSecondary);
			if(!attackTypes.ContainsKey(BlockAttackType.Any)){attackTypes.Add(BlockAttackType.Any,variables.pointsSecondary);}
        }
		if (variables.counterSpecial == -1)
        {
			movementPointsReward++;
			dataInPlayed = true;
			_damageSpecial = variables.pointsSpecial;
			baseDamage += variables.pointsSpecial;
			attackTypes.Add(BlockAttackType.Special,variables.pointsSpecial);
			if(!attackTypes.ContainsKey(BlockAttackType.Any)){attackTypes.Add(BlockAttackType.Any,variables.pointsSpecial);}
        }


		// No completed pattern would otherwise leave -1 and subtract a point.
		if(movementPointsReward<0){movementPointsReward=0;}
		baseDamage += movementPointsReward;
        baseDamage += characterPlayer.Attack * ATTACK_LEVEL_VALUE;
		
        if (baseDamage < 0) baseDamage = 0;
		if(beforeDamageListener != null){
			beforeDamageListener(Gem.Owner.Player,ref baseDamage,ref movementPointsReward,dataInPlayed,ref attackTypes);
		}
        variables.totalDamage = baseDamage;
		float tempLifepoints = gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints;

		if(afterDamageListener != null){
			afterDamageListener(Gem.Owner.Player,ref tempLifepoints,ref variables.totalDamage,ref deathBlowSaviorUsed);
		}
    }

    protected bool CheckDeath (GameObject currentEnemyFighter)
    {
		if (currentEnemyFighter.GetComponent<PlayerFighter>().LifePoints <= 0) {
			return true;
		}

		return false;

    }

    protected void RestartGrid ()
    {
        Debug.Log("restarting grid");
        grid.RemoveGrid ();
        movementsGenerator.RestartAvailableIndex();
        RestartMovements ();
        grid.PrintBattleGrid ();

        variables.movementPrimary = PuppyPlayerPrefs.Deserialize<IList<int>> ("p1_movementPrimary");
        variables.movementSecondary = PuppyPlayerPrefs.Deserialize<IList<int>> ("p1_movementSecondary");
        variables.movementSpecial = PuppyPlayerPrefs.Deserialize<IList<int>> ("p1_movementSpecial");

        movementsGenerator.UpdatePacks();
        movementsGenerator.RestartIndexAndMovements();
        movementsGenerator.RecolocateGridCombos();
    }


    protected void RestartMovements ()
    {
        // Counters go back from the -1 marker to 0 for a fresh pattern set.
        variables.counterPrimary = 0;
        variables.counterSecondary = 0;
        variables.counterSpecial = 0;
        variables.movementPrimary.Clear ();
        variables.movementSecondary.Clear ();
        variables.movementSpecial.Clear ();
    }

    public void EnablePlayerControl ()
    {
		_turnStopWatch.Reset();
		_turnStopWatch.Start();
		if(turnTimmer!=null){
			turnTimmer.StartTurnTimmer(0, 30);
		}
		// The timer is started before the life check, so it also runs when the path leads to
		// EndMatch.
		if(gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints>0){
        	StartCoroutine(EnablePlayerControlCorutine());
		}else{
			StartCoroutine(EndMatch(false,3));
		}
    }

    private IEnumerator EnablePlayerControlCorutine ()
    {

		if(CoverTweenExit.enabled){
			yield return new WaitForSeconds(2);
		}
		// Closes the cover first if it is more than 2 units away from its target, so the grid is
		// rebuilt behind a closed panel.
		if(CoverTweenEnter.transform.localPosition.y - CoverTweenEnter.to.y > 2){
			CoverTweenEnter.ResetToBeginning ();
			CoverTweenEnter.PlayForward();
			panelHidden = true;
	        yield return new WaitForSeconds (2);		
	}
        yield return new WaitForSeconds (2);
		if(gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints>0){
	    	CoverTweenExit.ResetToBeginning ();
	        CoverTweenExit.PlayForward();
	        panelHidden = false;
	        variables.playing = true;
	        // The grid is rebuilt only after the panel has started opening and play is enabled.
	        // Patterns are regenerated on every attack turn.
	        RestartGrid ();
	        grid.EnlightenGrid();
            TouchesLabel.GetComponent<UILabel>().text = gameControl.touchCounter.ToString()+"/"+MAXTOUCHS;
			if(defenseController != null){
				defenseController.gameObject.SetActive(false);
				// Defense value from the previous enemy attack is cleared when the player regains
				// control, so it only covers one enemy turn.
				gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue = 0;
			}
			attackTurn = true;
			if(OnEnablePlayerControl != null)
			{
				OnEnablePlayerControl();
			}
		}
    }

    public void PlayPlayerAnimations (Action onComplete = null)
    {
        PlayAnimations(_animations, gameFighterGOP1, gameFighterGOP2, onComplete);
    }

    public void PlayEnemyAnimations (IList<string> animations, Action onComplete = null)
    {
        PlayAnimations(animations, gameFighterGOP2, gameFighterGOP1, onComplete);
    }

    private void PlayAnimations (IList<string> animations, GameObject currentPlayerFighter, GameObject currentEnemyFighter, Action onComplete = null)
    {
        // Only the completion callback does any work. The list passed in is cleared after playing,
        // so for the player this empties _animations for the next turn.
        StartCoroutine (currentPlayerFighter.GetComponent<Animator>().PlayWithOptions (animations, () => { }, () => { }, () => { }, () => {
            if (animations.Count > 0)
            {
                if (CheckDeath (currentEnemyFighter))
                {
                    // The win animation plays only if the target is dead. Otherwise the attacker
                    // returns to idle, unless it is itself dead.
                    StartCoroutine (currentPlayerFighter.GetComponent<Animator>().PlayWithOptions ("win", () => { }));
                }
                else if (!CheckDeath (currentPlayerFighter))
                {
                    currentPlayerFighter.GetComponent<Animator> ().Play ("idle");
                }
                
                animations.Clear ();
            }
            
            // onComplete runs even when the list was empty and nothing was played.
            if (onComplete != null) onComplete ();
        }));
    }
    private void UnloadCharacterGems(){
		if(OnUnloadCharacterGems != null){OnUnloadCharacterGems();}
	}

	public IEnumerator EndMatch(bool win, float delay = 3f)
    {
        if (!panelHidden)
        {
            CoverTweenEnter.ResetToBeginning();
            CoverTweenEnter.PlayForward();
        }
		if(koSprite != null){
			if(win){
                koSprite.gameObject.transform.parent = gameFighterGOP2.transform;
                koSprite.gameObject.transform.localPosition = new Vector3(-1, 2, 0);
                if (gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints<=0) {
					koSprite.gameObject.SetActive(true);
				}
			}else{
                koSprite.gameObject.transform.parent = gameFighterGOP1.transform;
                koSprite.gameObject.transform.localPosition = new Vector3(-1, 2, 0);
                if (gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints<=0) {
					koSprite.gameObject.SetActive(true);
				}
			}
		}
        // Waits out the cover tween before disabling defense, so the panel hides it first.
        yield return new WaitForSeconds (CoverTweenEnter.delay + CoverTweenEnter.duration);
		if(defenseController != null){
			defenseController.gameObject.SetActive(false);
		}
		// The extra delay lets the KO and death animations play before results are recorded.
		yield return new WaitForSeconds (delay);

		int xpGained = 0;
		if(win)
        {
			playerStatistics.increaseData("TotalWins");
            playerStatistics.increaseData("MatchesWonAgainst" + PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("EnemyCharacterType").ToString());
			if(PlayerPrefs.GetString("Mode","Offline").Equals("Offline")){
				// Enum.Parse throws if the stored difficulty string is not a member name. Unknown
				// but valid members fall to the default case and start from 0 XP.
				MatchControllerOffline.DifficultyType difficulty = (MatchControllerOffline.DifficultyType)Enum.Parse( typeof(MatchControllerOffline.DifficultyType), PlayerPrefs.GetString("Difficulty","Normal") );
				switch (difficulty) {
				case MatchControllerOffline.DifficultyType.Normal:
					xpGained = 20;
					break;
				case MatchControllerOffline.DifficultyType.IronFist:
					xpGained = 30;
					break;
				case MatchControllerOffline.DifficultyType.OhMyTeeth:
					xpGained = 40;
					break;
				default:
					break;
				}
			}else{
				xpGained = 30;
			}
			// Each level the enemy is above the player adds 3 XP, and each level below removes 3,
			// with a floor of 10. For example, a Normal win at player level 5 against level 2
			// gives 20 - 9 = 11.
			xpGained += (characterEnemy.RealLevel - characterPlayer.RealLevel)*3;
			if(xpGained<10){xpGained=10;}
			if(endMatchListener != null){endMatchListener(Gem.Owner.Player, ref expMatch, ref moneyMatch);}
			xpGained += (int)expMatch;

			characterPlayer.Experience += xpGained;


			// The level-up threshold grows quadratically. For example, level 4 needs 4 * (25 + 12)
			// = 148. A strict comparison is used, and at most one level is gained per match; any
			// surplus carries over.
			int experienceNextLevel = characterPlayer.RealLevel * (25 + 3 * characterPlayer.RealLevel);
			if(characterPlayer.Experience>experienceNextLevel)
			{
				characterPlayer.RealLevel ++;
				characterPlayer.Experience = characterPlayer.Experience - experienceNextLevel;
				playerStatistics.increaseData("PlayerLevel");
			}
			// Only the player is saved, after the XP and level change, so a loss leaves stored
			// progress untouched.
			characterLoader.SaveCharacterToPlayerPrefs (characterPlayer.Type, characterPlayer);
		}
        else
        {
            playerStatistics.increaseData("MatchesLostAgainst" + PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("EnemyCharacterType").ToString());            
            playerStatistics.increaseData("TotalDeaths");
        }
		PlayerPrefs.SetInt("XpGainedLastCombat",xpGained);
		SocialFunctions.SavePlayerPrefsToCloud();
		if(OnEndMatch != null){
			OnEndMatch(win);
		}
    }

	public string StringifyPlayerAttack ()
	{
		string attacks = string.Empty;
		for (int index = 0; index < _animations.Count; index++) {
			// The output format is the animation names, each followed by '|', then "|||", then the
			// three damages. For example: "attack_combo2||||3|4|0". An empty list writes "void|".
			attacks = attacks +_animations[index] + "|";
		}
		if(_animations.Count == 0){
			attacks = "void"+"|";
		}
		string damages = _damagePrimary +"|"+ _damageSecondary + "|" + _damageSpecial;
		return attacks +"|||"+damages;

	}
}
