/*
 * Divides life by 15 to get the _AmountOfLife shader value, so 15 gives 1 and 7.5 gives 0.5.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {

    public void UpdateLifeValue(float newLife)
    {
        float lifePercent = newLife / 15;
        gameObject.GetComponent<Renderer>().material.SetFloat("_AmountOfLife", lifePercent);   
    }
}
