/*
 * Stores its parameter as BonusDefense, subscribes Effect to the match controller's after-damage
 * event when a controller is set, writes a description, and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class DefenseGem : Gem {

	public float BonusDefense { get; set; }
	public override void Initialize (float parameter){

		BonusDefense = parameter;
		base.Initialize(parameter);
		if (matchController != null) {
			matchController.afterDamageListener += this.Effect;
		}
		description = "adds "+parameter+" point(s) to the player defense.";
	}

	void OnDestroy(){
		if (matchController != null) {
			matchController.afterDamageListener -= this.Effect;
		}
	}

	void Effect(Gem.Owner attacker, ref float lifePoints, ref float damageTotal, ref bool deathBlowSaviorUsed){
	}
}
