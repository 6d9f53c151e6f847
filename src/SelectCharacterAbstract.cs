/*
 * Base of the character selection screen for both game modes: it loads the saved or default
 * character, shows its prefab, name, skins and lock state, and saves the choice on confirm.
 * Initialize, called by GameModeManager, subscribes to the swiper and reads PlayerCharacterType,
 * falling back to one fixed type if that fails. It then shows the character, fills the gems and
 * refreshes the level upgrader. ChangeCharacterWhenSwipe only updates the selected type;
 * ShowCharacterInfo must be called afterwards to rebuild the display. Subclasses supply OwnStart,
 * which runs early in Initialize, and OwnConfirmCharacter, which runs after the choice is saved.
 */
using System;
using Puppycode.Util;
using UnityEngine;

public abstract class SelectCharacterAbstract : MonoBehaviour
{
	public CharacterTypeToPrefab.CharsWithType characterSelected;
	public CharacterTypeToPrefab characterTypeToPrefab;
	public CharacterLevelUpgrader characterLevelUpgrader;
	protected CharacterTypeToPrefab.CharacterType  characterTypeSelected;
	public CharacterLoader characterLoader;
	public UILabel nameLabel;
	public UILabel subnameLabel;
	public GameObject characterPivot;
	public Character character;
	public GameObject characterShown;
	protected SwiperController swipeController;
	public bool selectedFinished;

	public GameObject gemsParent;
	public GemsController gemsController;

	public GameObject LockedCharacterSprite;
	public GameObject LoadingPanel;

	public string onCharacterChangedSoundEvent;

	private PlayerStatistics.Statistics characterStatistics;

	public SkinLoader skinLoader;

	public void Initialize()
	{
		skinLoader.characterController = this;
		selectedFinished = false;
		OwnStart();
		swipeController = FindObjectOfType<SwiperController>();
		swipeController.swipeEvent += OnEnableDisable;

		try
		{
			// Any exception from reading the saved value or looking up its type goes to the
			// fallback below.
			characterTypeSelected = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
			characterSelected =  characterTypeToPrefab.GetCharsFromType(characterTypeSelected);
		} catch (Exception)
		{
			Debug.Log ("No character detected. Defaulting to Afro Dynamite");
			characterTypeSelected = CharacterTypeToPrefab.CharacterType.Dinnamite;
			characterSelected =  characterTypeToPrefab.GetCharsFromType(characterTypeSelected);
		}

		ShowCharacterInfo();


		gemsController.Initialize(character, gemsParent);
		swipeController.swipeEvent += SwipeGems;
		characterLevelUpgrader.OnCharacterChanged(true);
	}

	public int GetIndexOfCharacterSelected()
	{
		return characterTypeToPrefab.characters.IndexOf(characterSelected);
	}
	
	public void ChangeCharacterWhenSwipe(int index)
	{
		characterTypeSelected = characterTypeToPrefab.characters[index].type;
		characterSelected = characterTypeToPrefab.GetCharsFromType(characterTypeSelected);
	}

	public void ShowCharacterInfo()
	{
		// The data shown is the saved copy for the selected type, not the prefab's own values.
		character = characterLoader.LoadFromPlayerPrefs(characterSelected.type);

		AkSoundEngine.PostEvent(onCharacterChangedSoundEvent, gameObject);

		if(characterShown != null)
		{
			// The previous copy is destroyed immediately, so repeated calls leave only the newest
			// character under the pivot.
			DestroyImmediate(characterShown);
			characterShown = null;
		}

		ChangePositionIfConcreteCharacter();

		characterShown = (GameObject)Instantiate(this.characterTypeToPrefab.GetCharacterPrefab(characterTypeSelected), characterPivot.transform.position, Quaternion.identity);


		characterShown.transform.parent = characterPivot.transform;
		characterShown.transform.localScale = Vector3.one;
		SkinManager skinManager = characterShown.GetComponent<SkinManager>();
		// The skin manager calls back into skinLoader once its skin data is loaded.
		skinManager.OnSkinInfoLoaded = skinLoader.LoadCharacterSkins;

		nameLabel.text = character.characterName;

		
		if (!character.unlocked)
		{

			skinLoader.ResetSkinGrid();


			characterStatistics = new PlayerStatistics.Statistics();
			characterStatistics.loadData(character.UnlockedBy.ToString() + "Statistics");


			// A locked character unlocks when the statistics saved under its UnlockedBy
			// character's name show at least one MatchesWonAgainstMoolk win, and the unlock is
			// saved immediately.
			if(characterStatistics.getData("MatchesWonAgainstMoolk") > 0)
			{
				character.unlocked = true;
				skinLoader.LoadCharacterSkins();
				characterShown.GetComponent<SkinManager>().UpdateSkin(character.SelectedSkin);
				characterLoader.SaveCharacterToPlayerPrefs(character.Type,character);
				LockedCharacterSprite.SetActive(false);
			}

			if(!character.unlocked)
			{
				nameLabel.text 		= "?????";
				// While the character is still locked, the name is hidden and the sprite is drawn
				// black as a silhouette.
				characterShown.GetComponent<SpriteRenderer>().color = Color.black;
				LockedCharacterSprite.SetActive(true);
			}
		} else
		{
			characterShown.GetComponent<SkinManager>().UpdateSkin(character.SelectedSkin);
			skinLoader.LoadCharacterSkins();

			LockedCharacterSprite.SetActive(false);

		}
	}

	private void ChangePositionIfConcreteCharacter()
	{
		switch(characterTypeSelected)
		{
		case CharacterTypeToPrefab.CharacterType.XRaptor :
			// Two types need their own pivot offset, and every other type sets the shared
			// position, so switching back resets it.
			this.characterPivot.transform.localPosition = new Vector3(15, -81, -1);
			break;
		case CharacterTypeToPrefab.CharacterType.Fightonator :
			this.characterPivot.transform.localPosition = new Vector3(37, -84, -1);
			break;
		default:
			//Not difference position.
			this.characterPivot.transform.localPosition = new Vector3(0, -81, -1);
			break;
		}
	}
	
	public void ConfirmCharacter()
	{
		// A locked character cannot be confirmed; instead, a notification names the character that
		// unlocks it.
		if(character.unlocked)
		{
			Disable();
			LoadingPanel.SetActive(true);
			selectedFinished = true;

			// Saved under the same key Initialize reads, so the screen opens on this choice next
			// time.
			PuppyPlayerPrefs.Serialize("PlayerCharacterType", characterSelected.type);
			PlayerStatistics.RegisterEvent("Character Selected: " + characterSelected.type.ToString());
			
			OwnConfirmCharacter();
		} else
		{
			Notification.Show(Localization.Get("CHARACTER_LOCKED"),
			                  Localization.Get("CHARACTER_LOCKED_MESSAGE") +
			                  " " + 
			                  characterTypeToPrefab.GetCharsFromType(character.UnlockedBy).name);
		}
	}
	
	bool isCharacterType(CharacterTypeToPrefab.CharacterType character)
	{
		foreach(CharacterTypeToPrefab.CharacterType e in Enum.GetValues(typeof(CharacterTypeToPrefab.CharacterType)))
			if(character == e) {
			return true;
		}
		return false;
	}
	
	protected abstract void OwnStart();
	
	protected abstract void OwnConfirmCharacter();

	public void OnEnableDisable(bool state)
	{

	}

	public void SwipeGems(bool state)
	{
		gemsController.Initialize(character, gemsParent);
	}

	public void Disable()
	{
		// Affects only the first UIButton found among the children.
		GetComponentInChildren<UIButton>().enabled = false;
	}

	public void Enable()
	{
		GetComponentInChildren<UIButton>().enabled = true;
	}
	
}
