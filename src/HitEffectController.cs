/*
 * Maps each attack type to a hit prefab by returning the first matching entry in the inspector
 * list hitAttacks.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HitEffectController : MonoBehaviour {
	[System.Serializable]
	public class HitAttackType
	{
		public string name;
		public GameObject hit;
		public AttackType type;
		
	}
	
	public List<HitAttackType> hitAttacks;
	
	public HitAttackType GetHitAttackType(AttackType type)
	{
		// First throws InvalidOperationException when no entry has this type, so every attack type
		// in use must be listed.
		return hitAttacks.First(x=> x.type == type);
	}
	
	
	
	public GameObject GetHitAttackTypePrefab(AttackType type)
	{
		return hitAttacks.First(x=> x.type == type).hit;
	}
	
	public enum AttackType
	{
		attack1_hit1, 
		attack1_hit2, 
		attack2_hit1,
		attack2_hit2,
		attack3_hit1,
		attack3_hit2,
		attack3_hit3,
		attack4_hit1,
		attack4_hit2,
		attack4_hit3,
		attack5_hit1,
		attack5_hit2,
		attack5_hit3
	}
}
