using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The match state shared by the match controller, the grid and the fighters: whether the player is
/// attacking, the three attack patterns with their sizes and counters, and the damage of the last attack.
/// </summary>
public class Variables : MonoBehaviour {

	public bool playing;
	public bool showingBattleGrid;

	// Written by the match controller and read by the fighter that takes the hit.
	public float totalDamage;

	// The number of tiles of each pattern, which is also its damage.
	public int pointsPrimary;
	public int pointsSecondary;
	public int pointsSpecial;

	// Tiles of each pattern found this turn; -1 once the pattern is completed.
	public int counterPrimary;
	public int counterSecondary;
	public int counterSpecial;

	// The grid positions (0 to 15) of each pattern.
	public IList<int> movementPrimary = new List<int>();
	public IList<int> movementSecondary = new List<int>();
	public IList<int> movementSpecial = new List<int>();
}
