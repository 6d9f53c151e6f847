/*
 * On the end-match event, adds the stored parameter straight to the experience reward when the
 * owner is the one named. It subscribes in Initialize and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class RewardBonusXPGem : Gem {

	public float BonusXPPercentage;
	public override void Initialize (float parameter){
		BonusXPPercentage = parameter;
		base.Initialize(parameter);
		if (matchController != null) {
			matchController.endMatchListener += this.Effect;
		}
		description = "rewards a "+parameter+" experience bonus in the next match.";
	}

	void OnDestroy(){
		if (matchController != null) {
			matchController.endMatchListener -= this.Effect;
		}
	}
	
	void Effect(Gem.Owner attacker, ref float exp, ref float money){
		if (attacker.Equals (owner)) {
			exp += BonusXPPercentage;
		}
	}
}
