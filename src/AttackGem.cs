/*
 * Raises the owner's damage by a fixed bonus: Initialize stores the parameter and hooks Effect
 * onto the match controller's before-damage event, and OnDestroy unhooks it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackGem : Gem {

	public float BonusDamage { get; set; }

	public override void Initialize (float parameter){
		BonusDamage = parameter;
		base.Initialize(parameter);
		if (matchController != null) {
			matchController.beforeDamageListener += this.Effect;
		}


		description = "adds "+parameter+" point";
		// A parameter of 1 gives "adds 1 point to the fighter damage.", while 2 gives "points".
		if(parameter > 1){
			description += "s";
		}
		description += " to the fighter damage.";

	}

	void OnDestroy(){
		if (matchController != null) {
			matchController.beforeDamageListener -= this.Effect;
		}
	}


	public void Effect(Gem.Owner attacker, ref float damage, ref float countCombo, bool shouldExecute, ref IDictionary<MatchControllerFunctions.BlockAttackType, float> attackTypes){
		if(attacker.Equals(owner) && shouldExecute){
			damage += BonusDamage;
		}
	}
}
