/*
 * Subtracts incoming damage from this object's PlayerFighter life and chooses a reaction from what
 * remains. At zero it enables DamageDeath and damageEffect and plays attack2 half a second later.
 * Below half of the starting life it enables DamageSound and damageEffect and plays attack1.
 * Otherwise it plays idle straight away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using PuppyBackend.Matchmaking;
using PuppyBackend;
using PuppySharedData;

public class BonusBertoCar : MonoBehaviour 
{
	PlayerFighter pFighter;
	/// <summary>
	/// Life read in Start, used as the half-life reference; e.g. with 100 at start, attack1 plays
	/// once life drops under 50.
	/// </summary>
	private float totalLifePoints;

	public GameObject DamageSound;
	public GameObject DamageDeath;

	public GameObject damageEffect;

	// Use this for initialization
	void Start () 
	{
		pFighter = GetComponent<PlayerFighter>();
		totalLifePoints = pFighter.LifePoints;
	}

	public void UpdateLife(float damage)
	{
		pFighter.LifePoints = pFighter.LifePoints - damage;
		
		// The LifePoints setter stops at 0, so damage that overshoots also counts as destroyed.
		if( pFighter.LifePoints == 0 )
		{
			DamageDeath.SetActive(true);
			damageEffect.SetActive(true);
			StartCoroutine(playAnimationRoutine(0.5f, "attack2"));
		}
		else if( pFighter.LifePoints < (totalLifePoints / 2) )
		{
			DamageSound.SetActive(true);
			damageEffect.SetActive(true);
			StartCoroutine(playAnimationRoutine(0.5f, "attack1"));
		}
		else
		{
			GetComponent<Animator>().Play("idle");
		}
	}

	IEnumerator playAnimationRoutine(float delay, string animationName)
	{
		yield return new WaitForSeconds(delay);
		GetComponent<Animator>().Play(animationName);
	}
}
