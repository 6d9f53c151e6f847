/*
 * On the end-match event, adds the stored parameter straight to the money reward when the owner is
 * the attacker. It subscribes in Initialize and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class RewardBonusMoneyGem : Gem {

	public float BonusMoneyPercentage;
	public override void Initialize (float parameter){
		BonusMoneyPercentage = parameter;
		base.Initialize(parameter);
		if (matchController != null) {
			matchController.endMatchListener += this.Effect;
		}
		description = "rewards a "+parameter+" money bonus in the next match.";
	}

	void OnDestroy(){
		if (matchController != null) {
			matchController.endMatchListener -= this.Effect;
		}
	}
	
	void Effect(Gem.Owner attacker, ref float exp, ref float money){
		if (attacker.Equals (owner)) {
			money += BonusMoneyPercentage;
		}
	}
}
