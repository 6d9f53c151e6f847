/*
 * Turns one lethal hit on the owner into a hit that leaves 1 life point, through an after-damage
 * listener that unsubscribes once it has fired.
 */
using UnityEngine;

public class DeathBlowSaviorGem : Gem {
	public bool SaveUsed { get; set; }
	public override void Initialize (float parameter){
		base.Initialize(parameter);
		SaveUsed = false;
		if (matchController != null) {
			matchController.afterDamageListener += this.Effect;
		}
		description = "blocks the next attack that will kill the fighter, instead, he lives with 1 life point.";
	}

	void OnDestroy(){
		if (matchController != null) {
			matchController.afterDamageListener -= this.Effect;
		}
	}

	void Effect(Gem.Owner attacker, ref float lifePoints, ref float damage, ref bool deathBlowSaviorUsed){
		if (!attacker.Equals (owner) && !SaveUsed && !deathBlowSaviorUsed && (lifePoints - damage) <= 0) {
			SaveUsed = true;
			deathBlowSaviorUsed = true;
			// Life 5 and damage 8 becomes damage 4. Setting the shared ref flag stops other
			// saviours from acting in the same call.
			damage = lifePoints - 1;
			OnDestroy ();
		}
	}
}
