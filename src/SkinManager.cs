/*
 * Keeps per-character skin state. On Awake it unlocks the skins listed in a PlayerPrefs string
 * keyed by the character type's enum name plus "Skins", then fires OnSkinInfoLoaded. saveSkins
 * writes the unlocked ids back in the same format, and UpdateSkin swaps the animator controller
 * for the chosen skin index.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinManager : MonoBehaviour {

	[SerializeField]
	public Animator characterAnimator;
	public List<Skin> skins;
	Character character;

	public delegate void SkinInfoLoaded();
	public SkinInfoLoaded OnSkinInfoLoaded;

	void Awake()
	{
		if(characterAnimator == null)
		{
			characterAnimator = gameObject.GetComponent<Animator>();
		}
		character = gameObject.GetComponent<Character>();

		LoadSkins();

		// Only handlers attached before Awake runs receive this call.
		if(OnSkinInfoLoaded != null)
			OnSkinInfoLoaded();

	}

	public void UpdateSkin(int skin = -1)
	{
		if(skin == -1)
		{
			skin = character.SelectedSkin;
		}

		// E.g. with three skins, indices 0 to 2 swap the controller and 3 only logs.
		if(characterAnimator != null && skins.Count > skin)
		{
			characterAnimator.runtimeAnimatorController = skins[skin].animationController;
		}
		else
		{
			Debug.Log("trying to switch to a non existing skin");
		}
	}

	public void saveSkins()
	{
		string skinsString = string.Empty;
		skins.ForEach(skin => 
		              {
			if(skin.unlocked)
			{
				// E.g. unlocked ids 1 and 4 give "1,4,"; LoadSkins skips the empty entry after the
				// last comma.
				skinsString += skin.skinId.ToString() + ",";
			}
		});

		PlayerPrefs.SetString(	System.Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), character.Type) + "Skins",
		                     	skinsString);
	}

	void LoadSkins()
	{
		string skinsSting = PlayerPrefs.GetString(System.Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), character.Type) + "Skins", string.Empty);
		if(skinsSting != string.Empty)
		{
			string[] savedSkins = skinsSting.Split(',');
			skins.ForEach(skin => 
			              {
				for(int i = 0; i < savedSkins.Length; i++)
				{
					if(savedSkins[i] != string.Empty && skin.skinId == int.Parse(savedSkins[i]))
					{
						skin.unlocked = true;
						break;
					}
				}
			});
		}
	}
}
