/*
 * Adds touches to the owner's turn counter at match start and then unsubscribes, so it applies
 * once. Convert.ToInt32 rounds the parameter to an int.
 */
using UnityEngine;
using System;


public class MoreTouchesGem : Gem {

	public int BonusTouches { get; set; }

	public override void Initialize (float parameter){
		base.Initialize(parameter);
		BonusTouches = Convert.ToInt32(parameter);

		if (matchController != null) {
			matchController.beginMatchListener += this.Effect;
		}
		description = "adds "+parameter+" touch";
		// A parameter of 2 gives "adds 2 touches", while 1 gives "adds 1 touch".
		if(parameter > 1){
			description += "es";
		}
		description += " to the total counter of the player turn.";

	}

	void OnDestroy(){
		if (matchController != null) {
			matchController.beginMatchListener -= this.Effect;
		}
	}

	void Effect ( Gem.Owner owner, ref int nTouches){
		if(owner.Equals(this.owner)){
			nTouches += BonusTouches;
			OnDestroy();
		}
	}
}
