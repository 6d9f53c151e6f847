using UnityEngine;
using System.Collections.Generic;
using Puppycode.Util;

/// <summary>
/// Counts what the player does in a match, both for the player's character (PlayerPrefs
/// "&lt;PlayerCharacterType&gt;Statistics") and for the whole game ("GlobalStatistics"). Each record is one
/// line of "key:count;" pairs, e.g. "TotalWins:3;TimePlayed:120;", as the cloud save keeps one record a line.
/// </summary>
public class PlayerStatistics : MonoBehaviour {

	public class Statistics
	{
		private string prefsKey;
		private Dictionary<string, int> data = new Dictionary<string, int>();

		/// <summary>
		/// A missing record or a malformed pair reads as no data.
		/// </summary>
		public void loadData(string prefsKey)
		{
			this.prefsKey = prefsKey;
			data.Clear();
			foreach(string pair in PlayerPrefs.GetString(prefsKey, string.Empty).Split(';'))
			{
				string[] keyAndCount = pair.Split(':');
				int count;
				if(keyAndCount.Length == 2 && int.TryParse(keyAndCount[1], out count))
				{
					data[keyAndCount[0]] = count;
				}
			}
		}

		public int getData(string key)
		{
			int count;
			return data.TryGetValue(key, out count) ? count : 0;
		}

		public void increaseData(string key, int amount)
		{
			data[key] = getData(key) + amount;
		}

		public void saveData()
		{
			string record = string.Empty;
			foreach(KeyValuePair<string, int> pair in data)
			{
				record += pair.Key + ":" + pair.Value + ";";
			}
			PlayerPrefs.SetString(prefsKey, record);
		}
	}

	public void increaseData(string key, int amount = 1)
	{
		string characterType = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType").ToString();
		IncreaseRecord(characterType + "Statistics", key, amount);
		IncreaseRecord("GlobalStatistics", key, amount);
	}

	/// <summary>
	/// The analytics service is outside the game, so the event is only printed.
	/// </summary>
	public static void RegisterEvent(string eventName)
	{
		Debug.Log("Analytics event: " + eventName);
	}

	void IncreaseRecord(string prefsKey, string key, int amount)
	{
		Statistics statistics = new Statistics();
		statistics.loadData(prefsKey);
		statistics.increaseData(key, amount);
		statistics.saveData();
	}
}
