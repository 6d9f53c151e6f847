/*
 * Cancels the first incoming attack of one chosen type. Initialize turns the parameter into a
 * block type and subscribes Effect to the before-damage event, and Effect fires once and then
 * unsubscribes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockFirstAttackGem : Gem {

	public MatchControllerFunctions.BlockAttackType blockType { get; set; }
	public bool AttackBlocked { get; set; }
	public override void Initialize (float parameter){
		AttackBlocked = false;
		blockType = (MatchControllerFunctions.BlockAttackType)parameter;
		base.Initialize(parameter);
		if (matchController != null) {
			matchController.beforeDamageListener += this.Effect;
		}
		description = "Block "+blockType+" first attack received";
	}

	void OnDestroy(){
		if (matchController != null) {
			matchController.beforeDamageListener -= this.Effect;
		}
	}

	void Effect(Gem.Owner attacker, ref float damageTotal, ref float countCombo, bool shouldExecute, ref IDictionary<MatchControllerFunctions.BlockAttackType, float> attackTypes){
		if (!attacker.Equals(owner) && !AttackBlocked && attackTypes.ContainsKey(blockType)) {
			AttackBlocked = true;
			// Removes that type's damage plus one from the total, so with 3 recorded for the type
			// damageTotal drops by 4. The entry is then taken out of attackTypes.
			damageTotal -= (attackTypes[blockType] + 1);
			attackTypes.Remove(blockType);
			// Unsubscribing here lets later attacks pass through untouched.
			OnDestroy ();
		}
	}
}
