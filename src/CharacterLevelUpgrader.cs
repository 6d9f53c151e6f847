/*
 * Shows the current character's stats and level and lets the player spend unspent level points on
 * attack, defense or life. Every swipe event and every upgrade reloads the character from
 * PlayerPrefs through CharacterLoader, then redraws the bars, the level label and the upgrade
 * buttons. A point is available while UpgradedLevel is below RealLevel. Spending a point raises
 * one stat by one, increments UpgradedLevel and saves before the redraw.
 */
using System;
using Puppycode.Util;
using UnityEngine;



public class CharacterLevelUpgrader : MonoBehaviour

{
	// Use this for initialization
	void Start ()
	{
		// When the inspector links are empty, it falls back to scene lookups and logs a warning.
		if (swipeController == null)
		{
			swipeController = FindObjectOfType<SwiperController>();
			Debug.LogWarning("SwipeController not linked in editor");
		}
		if (characterLoader == null)
		{
			characterLoader = FindObjectOfType<CharacterLoader>();
			Debug.LogWarning("CharacterLoader not linked in editor");
		}
		swipeController.swipeEvent += OnCharacterChanged;
		OnCharacterChanged (true);
	}

	private void OnDestroy()
	{
		// Unsubscribes so the swiper stops calling into this destroyed component.
		swipeController.swipeEvent -= OnCharacterChanged;
	}

	public void OnCharacterChanged(bool characterEnabled)
	{
	
		_currentCharacter = FindObjectOfType<Character>();
		// Only the Type of the scene character is used; the values shown come from the saved copy
		// for that type.
		_currentCharacter = characterLoader.LoadFromPlayerPrefs(_currentCharacter.Type);

		// Each stat point fills 2% of its bar, so a stat of 25 shows half full and a stat of 50
		// shows full.
		AttackSprite.fillAmount = 0.02f * _currentCharacter.Attack;
		DefenseSprite.fillAmount = 0.02f * _currentCharacter.Defense;
		LifeSprite.fillAmount = 0.02f * _currentCharacter.Life;

		LevelLabel.text = Localization.Get("LEVEL") + " " + _currentCharacter.RealLevel;
		Debug.Log("Character level: " + _currentCharacter.RealLevel);
		if (_currentCharacter.UpgradedLevel < _currentCharacter.RealLevel) 
		{
			AttackButton.spriteName = UpgradeAvailableSpriteName;
			DefenseButton.spriteName = UpgradeAvailableSpriteName;
			LifeButton.spriteName = UpgradeAvailableSpriteName;
			arrowPointsAvailable.SetActive (true);
			PointsAvailableLabel.text = "x " + (_currentCharacter.RealLevel - _currentCharacter.UpgradedLevel);
		} else
		{
			AttackButton.spriteName = UpgradeUnavailableSpriteName;
			DefenseButton.spriteName = UpgradeUnavailableSpriteName;
			LifeButton.spriteName = UpgradeUnavailableSpriteName;
			arrowPointsAvailable.SetActive(false);
			PointsAvailableLabel.text = string.Empty;
		}
	}

	public void OnUpgradeButtonClick(UpgradeButton.ButtonTypeEnum buttonType)
	{
		
		if (_currentCharacter.UpgradedLevel < _currentCharacter.RealLevel) 
		{
			switch(buttonType)
			{
			case UpgradeButton.ButtonTypeEnum.Attack:
				_currentCharacter.Attack++;
				break;
			case UpgradeButton.ButtonTypeEnum.Defense:
				_currentCharacter.Defense++;
				break;
			case UpgradeButton.ButtonTypeEnum.Life:
				_currentCharacter.Life++;
				break;
			}
			_currentCharacter.UpgradedLevel++;
			
			characterLoader.SaveCharacterToPlayerPrefs(_currentCharacter.Type, _currentCharacter);

			OnCharacterChanged(true);
		}
	
		
		
	}

	public UISprite AttackSprite;
	public UISprite DefenseSprite;
	public UISprite LifeSprite;
	public UISprite AttackButton;
	public UISprite DefenseButton;
	public UISprite LifeButton;
	public UILabel LevelLabel;
	public UILabel PointsAvailableLabel;
	public GameObject arrowPointsAvailable;
	public string UpgradeAvailableSpriteName;
	public string UpgradeUnavailableSpriteName;

	public SwiperController swipeController;

	public CharacterLoader characterLoader;

	private Character _currentCharacter;

}
