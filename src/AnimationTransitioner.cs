/*
 * Reacts to opponent hits on this fighter. It plays a hit animation through the Animator and
 * shakes the scene's ShakeEffect. On the or-death path it also applies damage through the
 * PlayerFighter on the same object and plays the dead animation once life reaches zero. The dead
 * flag stops queued PlayAnim callbacks from sending a dead fighter back to idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Puppycode.Puppy2D;
public class AnimationTransitioner : MonoBehaviour
{
	public Variables variables;
	
	public ShakeEffect shake;
	bool dead;
	/// <summary>
	/// Indexed by hitIndex, so valid values are 0 to 2.
	/// </summary>
	string[] hits = {"hit1","hit2","hit3"};
	
	// Use this for initialization
	void	Start ()
	{
		shake = FindObjectOfType<ShakeEffect>();
	}
	
	public virtual void ResponseOfOpponentHit(int hitIndex){
		StartCoroutine(PlayAnim(hits[hitIndex]));
		
		shake.StartShaking(0.1f,0.2f);
	}
	
	public virtual void ResponseOfOpponentHitOrDeath(int hitIndex){
		shake.StartShaking(0.1f,0.2f);
		// Damage is applied before the check because DoDamage lowers LifePoints at once, and the
		// check below reads that value.
		UpdateLifeBar();
		
		if(gameObject.GetComponent<PlayerFighter>().LifePoints > 0)
		{
			Debug.Log("Life left: " + (gameObject.GetComponent<PlayerFighter>().LifePoints));
			StartCoroutine(PlayAnim(hits[hitIndex]));

		}
		else
		{
			Debug.Log("Playing dead animation");
			RandomDead();
		}
		
	}
	
	void	UpdateLifeBar(){
		PlayerFighter p = GetComponent<PlayerFighter>();
		p.DoDamage(variables.totalDamage);
	}
	
	IEnumerator PlayAnim(string anim)
	{
		// After "hit3" the fighter plays "walk" and then returns to idle; other hits go straight
		// back to idle. Neither happens once the fighter has died meanwhile.
		StartCoroutine( GetComponent<Animator>().PlayWithOptions(anim,() => {
			if(anim.Equals("hit3") && !dead){
		StartCoroutine( GetComponent<Animator>().PlayWithOptions("walk" ,() => {
			if(!dead)
			gameObject.GetComponent<Animator>().Play("idle");
			}));
			}else{
				if(!dead)
				gameObject.GetComponent<Animator>().Play("idle");
			}

			
		}
		));

		yield 	return null;
		
	} 
	
	void	RandomDead()
	{
		dead = true;
		gameObject.GetComponent<Animator>().Play("dead1");
	}
}
