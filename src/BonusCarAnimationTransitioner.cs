/*
 * Both hit responses, fatal or not, call StartShaking(0.11f, 0.2f) on the ShakeEffect of the
 * parent object, which Start looks up.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class BonusCarAnimationTransitioner : AnimationTransitioner 
{
	// Use this for initialization
	void Start () 
	{
		shake = transform.parent.GetComponent<ShakeEffect>();
	}
	
	public override void ResponseOfOpponentHit(int hit)
	{
		shake.StartShaking(0.11f, 0.2f);
	}
	
	public override void ResponseOfOpponentHitOrDeath(int hit)
	{
		shake.StartShaking(0.11f, 0.2f);
	}
}
