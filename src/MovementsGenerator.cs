using UnityEngine;
using System.Collections.Generic;
using Puppycode.Util;

/// <summary>
/// Draws the player's three attack patterns on the grid: for each pattern as many distinct free
/// positions as the fighter's points for it. They are kept in Variables and in the player prefs
/// ("p1_movementPrimary", "p1_movementSecondary", "p1_movementSpecial"), where the match controller
/// reads them back.
/// </summary>
public class MovementsGenerator : MonoBehaviour {

	const int GRID_POSITIONS = 16;

	public Variables variables;

	private List<int> availableIndex = new List<int>();

	// The first patterns have to be there before the first turn.
	void Start () {
		UpdatePacks();
		RestartIndexAndMovements();
	}

	public void RestartAvailableIndex()
	{
		availableIndex.Clear();
		for(int i = 0; i < GRID_POSITIONS; i++)
		{
			availableIndex.Add(i);
		}
	}

	/// <summary>
	/// The pattern sizes come from the player's fighter of this match.
	/// </summary>
	public void UpdatePacks()
	{
		Character character = FindObjectOfType<MatchControllerFunctions>().gameFighterGOP1.GetComponent<Character>();
		variables.pointsPrimary = (int)character.pointsPrimary;
		variables.pointsSecondary = (int)character.pointsSecondary;
		variables.pointsSpecial = (int)character.pointsSpecial;
	}

	public void RestartIndexAndMovements()
	{
		RestartAvailableIndex();
		variables.movementPrimary = DrawMovement(variables.pointsPrimary);
		variables.movementSecondary = DrawMovement(variables.pointsSecondary);
		variables.movementSpecial = DrawMovement(variables.pointsSpecial);
		SaveMovements();
	}

	/// <summary>
	/// Moves any pattern position that has no untouched tile on the scene's grid to a free position
	/// that has one, so every pattern can be completed.
	/// </summary>
	public void RecolocateGridCombos()
	{
		List<int> tilesShown = new List<int>();
		foreach(Tile tile in FindObjectsOfType<Tile>())
		{
			if(!tile.Pressed)
			{
				tilesShown.Add(tile.Position);
			}
		}

		availableIndex.RemoveAll(x => !tilesShown.Contains(x));
		bool moved = RecolocateMovement(variables.movementPrimary, tilesShown);
		moved = RecolocateMovement(variables.movementSecondary, tilesShown) || moved;
		moved = RecolocateMovement(variables.movementSpecial, tilesShown) || moved;
		if(moved)
		{
			SaveMovements();
		}
	}

	IList<int> DrawMovement(int points)
	{
		IList<int> movement = new List<int>();
		for(int i = 0; i < points && availableIndex.Count > 0; i++)
		{
			movement.Add(TakeFreePosition());
		}
		return movement;
	}

	bool RecolocateMovement(IList<int> movement, List<int> tilesShown)
	{
		bool moved = false;
		for(int i = 0; i < movement.Count; i++)
		{
			if(!tilesShown.Contains(movement[i]) && availableIndex.Count > 0)
			{
				movement[i] = TakeFreePosition();
				moved = true;
			}
		}
		return moved;
	}

	int TakeFreePosition()
	{
		int index = Random.Range(0, availableIndex.Count);
		int position = availableIndex[index];
		availableIndex.RemoveAt(index);
		return position;
	}

	void SaveMovements()
	{
		PuppyPlayerPrefs.Serialize("p1_movementPrimary", variables.movementPrimary);
		PuppyPlayerPrefs.Serialize("p1_movementSecondary", variables.movementSecondary);
		PuppyPlayerPrefs.Serialize("p1_movementSpecial", variables.movementSpecial);
	}
}
