/*
 * Data component for a playable character: its type, texts, stat values, experience and levels,
 * unlock state and chosen skin, which other scripts load, change and save.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character : MonoBehaviour {
    public CharacterTypeToPrefab.CharacterType Type;
    public string characterName;
    public string characterDescription;
    public float pointsPrimary;
    public float pointsSecondary;
    public float pointsSpecial;

    public float Attack;
    public float Life;
    public float Defense;
    public int Experience;
    public int UpgradedLevel;  
    public int RealLevel;
    public bool unlocked;

    public int SelectedSkin;

    public CharacterTypeToPrefab.CharacterType UnlockedBy;

    public GameObject background;

    private List<Gem> _gems;
}
