using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The prefab of each gem type. The type names are the ones stored in the player prefs, e.g. "Attack;2|".
/// </summary>
public class GemTypeToPrefab : MonoBehaviour {
	[Serializable]
	public class GemWithType {
		public string name;
		public GameObject Gem;
		public GemType type;
	}

	public enum GemType
	{
		Attack,
		Defense,
		BlockFirstAttack,
		DeathBlowSavior,
		MoreTouches,
		RewardBonusMoney,
		RewardBonusXP
	}

	public List<GemWithType> Gems;

	public GemWithType GetGemFromType(GemType type) {
		return Gems.First(x => x.type == type);
	}

	public GameObject GetGemPrefab(GemType type)
	{
		return GetGemFromType(type).Gem;
	}
}
