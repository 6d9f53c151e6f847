/*
 * Tracks a fighter's life and defense and animates three sliders toward those values. Values are
 * kept in points; the slider coroutine divides by totalLifePoints to get each bar's fraction.
 * DoDamage lets defense absorb damage first and drains the defense bar. It then animates the life
 * bar and, after that, the dark trailing bar.
 */
using UnityEngine;
using System.Collections;

using Puppycode.Puppy2D;

public class PlayerFighter : MonoBehaviour {
	public float totalLifePoints;

	public UISlider lifebar;
	public UISlider darklifebar;
	public UISlider defenseBar;

	private Character character;
	
	private float lifePoints;
	private float defenseValue;
	
	public float LifePoints 
	{
		get {return lifePoints;}
		set 
		{
			// Setting life always clears defense and refreshes the bars, and values above
			// totalLifePoints are capped.
			if(value <= 0)
			{
				lifePoints = 0;
				UpdateLifeBar();
				DefenseValue = 0;
			}
			else
			{
				lifePoints = value;
				if(lifePoints > totalLifePoints)
					lifePoints = totalLifePoints;
				UpdateLifeBar();
				DefenseValue = 0;
			}
		}	
	}
	
	public float DefenseValue 
	{
		get {return defenseValue;}
		set 
		{
			if(value <= 0)
			{
				defenseValue = 0;
				if(defenseBar.enabled)
				{
					StartCoroutine(UpdateSliderProggresiveCoroutine(defenseBar, 0, 2, 2));
				}	
			}
			else
			{
				if(value > defenseValue && defenseBar.enabled)
				{
					StartCoroutine(UpdateSliderProggresiveCoroutine(defenseBar, value, 2, 0));	
				}
				defenseValue = value;
			}
		}
		
	}
	
	public void DoDamage(float damage)
	{
		// Defense absorbs damage first. With 5 defense and 8 damage, life loses 3 and defense
		// drops to 0. With 10 defense and 8 damage, life is untouched and 2 defense remains.
		float damageToLife = damage - DefenseValue;
		if(damageToLife < 0)
			damageToLife = 0;
		float defenseRemaining = DefenseValue - damage;
		if(defenseRemaining < 0)
			defenseRemaining = 0;
		
		// These fields are written directly instead of through the properties, so defense is not
		// cleared and the life bar moves only after the defense bar finishes.
		lifePoints -= damageToLife;
		defenseValue = defenseRemaining;

		StartCoroutine(UpdateSliderProggresiveCoroutine(defenseBar, defenseRemaining, 4.0f, 0.1f, () => { RecalculateLife(damageToLife); }));
	}
	
	private void RecalculateLife(float lifeDamage)
	{
		UpdateLifeBar();
	}
	
	private void UpdateLifeBar()
	{
		if(lifePoints <= 0)
		{
			if(lifebar.enabled)
			{
				StartCoroutine(UpdateSliderProggresiveCoroutine(lifebar, 0, 4, 0.1f,
				() => { StartCoroutine(UpdateSliderProggresiveCoroutine(darklifebar, 0, 0.75f, 0.5f));} ));

			}		
		} else
		{
			if(lifebar.enabled)
			{

				StartCoroutine(UpdateSliderProggresiveCoroutine(lifebar, lifePoints, 4, 0.1f, 
				() => { StartCoroutine(UpdateSliderProggresiveCoroutine(darklifebar, lifePoints, 0.75f, 0.5f));} ));				

			}	
		}
	}

	public void DeactivateAnimator()
	{
		gameObject.GetComponent<Animator>().speed = 0;
	}
	
	public void	InitializeLife(float lifeBonus){
		totalLifePoints += lifeBonus;
		lifePoints = totalLifePoints;
		lifebar.value = lifePoints/totalLifePoints;
	}
	
	public IEnumerator UpdateSliderProggresiveCoroutine(UISlider sliderBar, float value, float speed, float delay = 0, System.Action onFinished = null)
	{
		var from = sliderBar.value;
		var to = value/totalLifePoints;
		var tParam = 0.0f;
		yield return new WaitForSeconds(delay);
		float threshold = 0.03f;
		// The loop stops within 0.03 of the target and then snaps to it. Lerp clamps tParam at 1,
		// so a bar finishes in roughly 1/speed seconds after the delay.
		while (Mathf.Abs(sliderBar.value - to) > threshold)
		{ 
			sliderBar.value = Mathf.Lerp(from, to, tParam);
			tParam += Time.deltaTime * speed;
			yield return null;
		}
		sliderBar.value = to;
		if(onFinished != null)
			onFinished();
	}
	
	public void LaunchWwiseSoundEvent(string eventName)
	{
		Debug.Log("LaunchWwiseEvent(" + eventName + ")" );
		AkSoundEngine.PostEvent(eventName, gameObject);
	}
}
