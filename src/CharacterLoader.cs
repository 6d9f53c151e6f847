/*
 * Saves character stats as comma-separated strings in PlayerPrefs and rebuilds Character
 * components from them. Each player character is stored under the name of its type, while one
 * enemy entry is kept under a fixed key. Loading clones the component from the prefab through
 * characterTypeToPrefab, then overwrites its fields from the string, so an absent entry leaves the
 * prefab's defaults. Start looks up characterTypeToPrefab when the editor left it empty, so loads
 * need that reference set first.
 */
using UnityEngine;
using System;
using System.Globalization;

public class CharacterLoader : MonoBehaviour
{
    /// <summary>
    /// Values are indexes into the split save string and must follow the order both save methods
    /// write; in "10,5,100,3,1,20,True,2", Attack is 10 and SelectedSkin is 2.
    /// </summary>
    enum CharacterProperty
    {
        Attack,
        Defense,
        Life,
        RealLevel,
        UpgradedLevel,
        Experience,
        unlocked,
        SelectedSkin
    }

    public CharacterTypeToPrefab characterTypeToPrefab;

    void Start()
    {
        if (characterTypeToPrefab == null)
        {
            // Falls back to the first CharacterTypeToPrefab found in the scene.
            characterTypeToPrefab = FindObjectOfType<CharacterTypeToPrefab>();
            Debug.LogWarning("Reference of characterTypeToPrefab not set from the editor");
        }
    }

    public Character LoadFromPlayerPrefs(CharacterTypeToPrefab.CharacterType characterType)
    {
        // A missing key yields an empty string, which makes the overload below return the prefab's
        // defaults.
        string characterSerialized = PlayerPrefs.GetString(Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), characterType), string.Empty);
        return LoadFromPlayerPrefs(characterType, characterSerialized);
    }

    public Character LoadFromPlayerPrefs(CharacterTypeToPrefab.CharacterType characterType, string characterSerialized)
    {
        Character characterComponent = characterTypeToPrefab.CloneCharacterComponentFromPrefab(characterType);

        if (characterSerialized == string.Empty)
        {
            return characterComponent;
        }

        // Parsing uses the invariant culture, as the save does, so a culture that writes decimals
        // with a comma cannot shift the fields.
        string[] characterSplit = characterSerialized.Split(new char[] { ',' });
        characterComponent.Attack = float.Parse(characterSplit[(int)CharacterProperty.Attack], CultureInfo.InvariantCulture);
        characterComponent.Defense = float.Parse(characterSplit[(int)CharacterProperty.Defense], CultureInfo.InvariantCulture);
        characterComponent.Life = float.Parse(characterSplit[(int)CharacterProperty.Life], CultureInfo.InvariantCulture);
        characterComponent.RealLevel = int.Parse(characterSplit[(int)CharacterProperty.RealLevel]);
        characterComponent.UpgradedLevel = int.Parse(characterSplit[(int)CharacterProperty.UpgradedLevel]);
        characterComponent.Experience = int.Parse(characterSplit[(int)CharacterProperty.Experience]);
        // bool.Parse reads the "True" or "False" that concatenating a bool writes on save.
        characterComponent.unlocked = bool.Parse(characterSplit[(int)CharacterProperty.unlocked]);

        // An older seven-field string such as "10,5,100,3,1,20,True" has length 7, so the skin is
        // skipped and the prefab's value kept.
        if (characterSplit.Length > (int)CharacterProperty.SelectedSkin)
        {
            characterComponent.SelectedSkin = int.Parse(characterSplit[(int)CharacterProperty.SelectedSkin]);
        }
        return characterComponent;
    }

    public Character LoadEnemyFromPlayerPrefs(CharacterTypeToPrefab.CharacterType characterType)
    {
        // Enemy stats share one key whatever characterType is; the type only picks which prefab
        // gets cloned.
        string characterSerialized = PlayerPrefs.GetString("nextEnemyStats", string.Empty);
        return LoadFromPlayerPrefs(characterType, characterSerialized);
    }

    public void SaveCharacterToPlayerPrefs(CharacterTypeToPrefab.CharacterType characterType, Character character)
    {
        // Field order here must match CharacterProperty, since loading reads fields by those
        // indexes.
        string characterSerialized = character.Attack.ToString(CultureInfo.InvariantCulture) + "," +
                                       character.Defense.ToString(CultureInfo.InvariantCulture) + "," +
                                       character.Life.ToString(CultureInfo.InvariantCulture) + "," +
                                       character.RealLevel + "," +
                                       character.UpgradedLevel + "," +
                                       character.Experience + "," +
                                       character.unlocked + "," +
                                       character.SelectedSkin;


        PlayerPrefs.SetString(Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), characterType), characterSerialized);
    }

    public void SaveEnemyToPlayerPrefs(Character character)
    {
        string characterSerialized = character.Attack.ToString(CultureInfo.InvariantCulture) + "," +
                                       character.Defense.ToString(CultureInfo.InvariantCulture) + "," +
                                       character.Life.ToString(CultureInfo.InvariantCulture) + "," +
                                       character.RealLevel + "," +
                                       character.UpgradedLevel + "," +
                                       character.Experience + "," +
                                       character.unlocked + "," +
                                       character.SelectedSkin;

        // Each call replaces the previous enemy entry.
        PlayerPrefs.SetString("nextEnemyStats", characterSerialized);
    }
}
