/*
 * Stores gems in PlayerPrefs as text and turns that text back into gem objects. Each gem is
 * written as "TypeName;parameter|" and appended either to the "PlayerGems" key for the inventory
 * or to the character type name plus "Gems" for equipped gems. Loading splits on '|' and ';',
 * skips empty pieces such as the one after the last '|', and builds each gem from its type's
 * prefab. Deletion removes the first entry whose text matches, so identical gems go one at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class GemsLoader : MonoBehaviour {

	public GemTypeToPrefab GemTypeToPrefab;

	public List<Gem> LoadPlayerGems () {
		List<Gem> gems = new List<Gem>();
		string gemsSerialized = PlayerPrefs.GetString("PlayerGems", string.Empty);
		string[] gemsTokenized = gemsSerialized.Split('|');
		foreach (string serializedGem in gemsTokenized)
		{
			if ( !serializedGem.Equals(string.Empty) )
			{
				gems.Add(this._parseGem(serializedGem.Split(';')));
			}
		}
		return gems;
	}

	private Gem _parseGem(string[] gemSerialized){
		// Field 0 must be a GemType member name and field 1 a float, or Enum.Parse and float.Parse
		// throw.
		GemTypeToPrefab.GemType type = (GemTypeToPrefab.GemType)System.Enum.Parse(typeof(GemTypeToPrefab.GemType), gemSerialized[0]);
		// Each call instantiates a new copy of the prefab, so every load creates fresh gem objects
		// in the scene.
		GameObject prefab = Object.Instantiate<GameObject> (GemTypeToPrefab.GetGemPrefab (type));
		Gem gem = prefab.GetComponent<Gem>();
		gem.Initialize (float.Parse(gemSerialized[1]));
		gem.Parameter = float.Parse(gemSerialized [1]);
		gem.type = type;
		return gem;
	}
	public void DeletePlayerGem (Gem gem){
		// Matching is done on text, so gem.Parameter must format the same as when the entry was
		// saved: a parameter of 2 must meet a saved ";2|" ending.
		string gemSerialized = System.Enum.GetName (typeof(GemTypeToPrefab.GemType), gem.type)+";"+gem.Parameter+"|";

		Regex deleteSerialized =  new Regex(Regex.Escape(gemSerialized));
		string gemsSerialized = PlayerPrefs.GetString("PlayerGems", string.Empty);
		// A count of 1 removes only the first match and leaves other copies of the same gem.
		gemsSerialized = deleteSerialized.Replace(gemsSerialized, string.Empty, 1);
		PlayerPrefs.SetString("PlayerGems", gemsSerialized);
	}
	public void SavePlayerGem (Gem gem){
		string gemSerialized = System.Enum.GetName(typeof(GemTypeToPrefab.GemType), gem.type)+";"+gem.Parameter+"|";
		string playerGems = PlayerPrefs.GetString("PlayerGems", string.Empty);

		PlayerPrefs.SetString("PlayerGems", playerGems+gemSerialized);
	}

	public void SaveCharacterGem (Character character, Gem gem){
		string gemSerialized = System.Enum.GetName(typeof(GemTypeToPrefab.GemType), gem.type)+";"+gem.Parameter+"|";
		// The key comes from the character's type, so all characters of one type share one
		// equipped list.
		string characterKey = System.Enum.GetName (typeof(CharacterTypeToPrefab.CharacterType), character.Type)+"Gems";
		string characterGems = PlayerPrefs.GetString(characterKey, string.Empty);
		PlayerPrefs.SetString(characterKey, characterGems+gemSerialized);
		Debug.Log(PlayerPrefs.GetString(characterKey, string.Empty));
	}
	public void DeleteCharacterGem (Character character, Gem gem){
		string gemSerialized = System.Enum.GetName(typeof(GemTypeToPrefab.GemType), gem.type)+";"+gem.Parameter+"|";
		string characterKey = System.Enum.GetName (typeof(CharacterTypeToPrefab.CharacterType), character.Type)+"Gems";
		string characterGems = PlayerPrefs.GetString(characterKey, string.Empty);
		Regex deleteSerialized =  new Regex(Regex.Escape(gemSerialized));
		characterGems = deleteSerialized.Replace(characterGems, string.Empty, 1);
		PlayerPrefs.SetString(characterKey, characterGems);
	}

	public List<Gem> GetCharacterGems(Character character){
		string characterKey = System.Enum.GetName (typeof(CharacterTypeToPrefab.CharacterType), character.Type)+"Gems";
		string gemsSerialized = PlayerPrefs.GetString (characterKey, string.Empty);
		List<Gem> gems = new List<Gem> ();
		string[] gemsTokenized = gemsSerialized.Split ('|');
		foreach (string serializedGem in gemsTokenized) {
			if (!serializedGem.Equals (string.Empty)) {
				gems.Add (this._parseGem (serializedGem.Split (';')));
			}
		}
		return gems;
	}
	/// <summary>
	/// Returns the raw "TypeName;parameter" entries without creating gem objects.
	/// </summary>
	public List<string> GetCharacterGemsAsString(Character character){
		string characterKey = System.Enum.GetName (typeof(CharacterTypeToPrefab.CharacterType), character.Type)+"Gems";
		string gemsSerialized = PlayerPrefs.GetString (characterKey, string.Empty);
		List<string> gems = new List<string> ();
		string[] gemsTokenized = gemsSerialized.Split ('|');
		foreach (string serializedGem in gemsTokenized) {
			if (!serializedGem.Equals (string.Empty)) {
				gems.Add (serializedGem);
			}
		}
		return gems;
	}

	/// <summary>
	/// Parses a string in the same format that comes from outside PlayerPrefs.
	/// </summary>
	public List<Gem> TransformEnemyStringAsGems(string enemyGemsAsString){
		List<Gem> gems =  new List<Gem>();

		string[] gemstokenized = enemyGemsAsString.Split ('|');
		foreach (string gemAsString in gemstokenized) {
			if (!gemAsString.Equals (string.Empty)) {
				gems.Add (this._parseGem (gemAsString.Split (';')));
			}
		}
		return gems;
	}
}
