using UnityEngine;

/// <summary>
/// Runs in the editor as well, so Start creates a copy of charac there too.
/// </summary>
[ExecuteInEditMode]
public class CharacterCard : MonoBehaviour
{
	Character _character;

	public GameObject charac;
	void Start()
	{
		Instantiate(charac);

	}
	
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
