/*
 * A gem component with an owner, type, state, category and a numeric Parameter that is rolled when
 * a gem is created for a given rarity. GetGemFromRarity instantiates the prefab for a gem type and
 * picks Parameter at random from the values that prefab lists for the rarity. If the prefab lists
 * no values for that rarity, it destroys the copy and returns null. GetRandomGemFromRarity keeps
 * trying random gem types until one produces a gem.
 */
using UnityEngine;
using System.Linq;

public class Gem : MonoBehaviour
{
    public enum Owner {
        Player, 
        Enemy 
    }
    public Owner owner;
    public GemTypeToPrefab.GemType type;
    public enum State { 
        Inventory, 
        Pressed, 
        Selected, 
        Purchased, 
        Deleted 
    }
    public State state;
    public enum Category { 
        YellowBox, 
        BlueBox, 
        RedBox, 
        GreenBox 
    }
    public Category category;
	public float Parameter 
	{ 
		get; 
		set; 
	}
	
	public string description;

	public GameObject PressedEffect;

	public EffectByRarity[] EffectsByRarity;

	public MatchControllerFunctions matchController;

	/// <summary>
	/// Only looks up the match controller; handling the parameter argument is left to overrides.
	/// </summary>
	public virtual void Initialize(float parameter)
	{
		matchController = FindObjectOfType<MatchControllerFunctions>();
	}

	public static Gem GetGemFromRarity(GemTypeToPrefab.GemType gemType, RarityEnum rarity)
	{
		Debug.Log(gemType + " + " + rarity);
		GemTypeToPrefab gemTypeToPrefab = FindObjectOfType<GemTypeToPrefab>();
		GameObject gemGO = Instantiate(gemTypeToPrefab.GetGemFromType(gemType).Gem);
		Gem result = gemGO.GetComponent<Gem>();
		EffectByRarity effectByRarity = result.EffectsByRarity.FirstOrDefault(x => x.Rarity == rarity);
		if(effectByRarity == null)
		{
			DestroyImmediate(gemGO);
			return null;
		}

		// Random.Range with int bounds excludes the upper bound, so any index from 0 to Length-1
		// of Values can be picked.
		result.Parameter = effectByRarity.Values[UnityEngine.Random.Range(0, effectByRarity.Values.Length)];
		return result;
	}

	public static Gem GetRandomGemFromRarity(RarityEnum rarity)
	{
		//Iteración simple para elegir una gema a partir de su rareza. 
		//Pueden crearse gemas que no tengan la rareza seleccionada asi que hay que repetir el proceso
		
		Gem result = null;
		while(result == null)
		{
			GemTypeToPrefab gemTypeToPrefab = FindObjectOfType<GemTypeToPrefab>();
			GemTypeToPrefab.GemType gemType = gemTypeToPrefab.Gems[UnityEngine.Random.Range(0, gemTypeToPrefab.Gems.Count)].type;
			result = GetGemFromRarity(gemType, rarity);
		}
		
		return result;
	}

	[System.Serializable]
	public class EffectByRarity
	{
		public string name;
		public RarityEnum Rarity;
		public int[] Values;
	}

	public enum RarityEnum
	{
		Frequent,
		Infrequent,
		Rare,
		Epic
	}

	public string GetDescription()
	{
		return description;
	}


}
