using UnityEngine;

/// <summary>
/// Picks the arena of the modes that don't take it from the enemy character.
/// </summary>
public class BackgroundRandomizer : MonoBehaviour {

	public GameObject[] backgrounds;

	public GameObject GetRandomBackground()
	{
		return backgrounds[Random.Range(0, backgrounds.Length)];
	}
}
