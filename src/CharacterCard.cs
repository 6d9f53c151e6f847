using UnityEngine;

/// <summary>
/// Runs in the editor as well; Start creates a copy of charac only in play mode.
/// </summary>
[ExecuteInEditMode]
public class CharacterCard : MonoBehaviour
{
	Character _character;

	public GameObject charac;
	void Start()
	{
		if (Application.isPlaying)
			Instantiate(charac);

	}
	
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
