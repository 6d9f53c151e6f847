using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The 4x4 battle grid: sixteen tiles made from the tile prefab, positions 0 to 15 laid out in rows
/// from the top left.
/// </summary>
public class Grid : MonoBehaviour {

	const int SIZE = 4;

	public GameObject tilePrefab;
	public Variables variables;
	// Distance between the centres of two neighbouring tiles, in the grid's local units.
	public float spacing = 1.2f;

	private List<Tile> tiles = new List<Tile>();

	// The first grid has to be there before the first turn.
	void Start () {
		if(tiles.Count == 0){
			PrintBattleGrid();
		}
	}

	public void PrintBattleGrid()
	{
		for(int position = 0; position < SIZE * SIZE; position++)
		{
			GameObject tileGO = Instantiate(tilePrefab);
			tileGO.name = "Tile" + position;
			tileGO.transform.parent = transform;
			tileGO.transform.localScale = tilePrefab.transform.localScale;
			tileGO.transform.localPosition = new Vector3((position % SIZE - (SIZE - 1) / 2f) * spacing,
			                                             ((SIZE - 1) / 2f - position / SIZE) * spacing,
			                                             0);

			Tile tile = tileGO.GetComponent<Tile>();
			tile.Position = position;
			tiles.Add(tile);
		}
		variables.showingBattleGrid = true;
	}

	/// <summary>
	/// Destroy only happens at the end of the frame, so the tiles are also switched off at once and
	/// can't be tapped or found meanwhile.
	/// </summary>
	public void RemoveGrid()
	{
		foreach(Tile tile in tiles)
		{
			Destroy(tile.gameObject);
			tile.gameObject.SetActive(false);
		}
		tiles.Clear();
		variables.showingBattleGrid = false;
	}

	public void EnlightenGrid()
	{
		foreach(Tile tile in tiles)
		{
			SetTileColor(tile, Color.white);
		}
	}

	/// <summary>
	/// Blinks the tile at that position three times. Stops early if the grid is removed meanwhile.
	/// </summary>
	public IEnumerator FlashCombo(int position)
	{
		Tile tile = tiles.Find(x => x.Position == position);

		for(int i = 0; i < 3 && tiles.Contains(tile); i++)
		{
			SetTileColor(tile, Color.yellow);
			yield return new WaitForSeconds(0.1f);
			SetTileColor(tile, Color.white);
			yield return new WaitForSeconds(0.1f);
		}
	}

	void SetTileColor(Tile tile, Color color)
	{
		SpriteRenderer spriteRenderer = tile.GetComponent<SpriteRenderer>();
		if(spriteRenderer != null)
		{
			spriteRenderer.color = color;
		}
	}
}
