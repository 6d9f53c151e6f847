/*
 * Maps each CharacterType to its prefab through a serialized list and builds detached copies of a
 * prefab's Character data. Every lookup takes the first list entry with a matching type. A
 * duplicate entry after the first is never reached, and a type with no entry makes First throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterTypeToPrefab : MonoBehaviour {
    [Serializable]
    public class CharsWithType {
        public string name;
        public GameObject character;
        public CharacterType type;
    }

    public enum CharacterType
    {
        Dinnamite,
        Vinnie,
        Kassandra,
        XRaptor,
        Fightonator,
        Moolk,
        Bonus,
        Void
    }

    public List<CharsWithType> characters;

    public CharsWithType GetCharsFromType(CharacterType type) {
        return characters.First(x => x.type == type);
    }

    public GameObject GetCharacterPrefab(CharacterType type)
    {
        GameObject character = characters.First(x => x.type == type).character;
        // Writes the type onto the Character component of the prefab itself before returning it,
        // so the prefab reports the type it was looked up by.
        character.GetComponent<Character>().Type = type;
        return character;
    }

    public Character CloneCharacterComponentFromPrefab(CharacterType type)
    {
        // Copies the listed fields one by one into a new Character. The clone is not attached to
        // any GameObject, and fields not listed here keep their defaults.
        Character clone = new Character();
        Character oldReference = GetCharacterPrefab(type).GetComponent<Character>();
        clone.Type = oldReference.Type;
        clone.characterName = oldReference.characterName;
        clone.characterDescription = oldReference.characterDescription;
        clone.pointsPrimary = oldReference.pointsPrimary;
        clone.pointsSecondary = oldReference.pointsSecondary;
        clone.pointsSpecial = oldReference.pointsSpecial;
        clone.Attack = oldReference.Attack;
        clone.Life = oldReference.Life;
        clone.Defense = oldReference.Defense;
        clone.Experience = oldReference.Experience;
        clone.UpgradedLevel = oldReference.UpgradedLevel;
        clone.RealLevel = oldReference.RealLevel;
        clone.unlocked = oldReference.unlocked;
        clone.SelectedSkin = oldReference.SelectedSkin;
        clone.UnlockedBy = oldReference.UnlockedBy;
        clone.background = oldReference.background;
        return clone;
    }
}
