using UnityEngine;
using System.Collections;

/// <summary>
/// One square of the battle grid. The match controller finds it through its BoxCollider2D when the
/// player taps it.
/// </summary>
public class Tile : MonoBehaviour {

	public int Position;
	public bool Pressed;

	/// <summary>
	/// Marks the tile as pressed at once, so a second tap on it is ignored, and plays the animation
	/// that shows what was under it: Icono_Primary, Icono_Secondary, Icono_Special or Icono_Error.
	/// </summary>
	public IEnumerator FlipTile(Variables variables, string animation)
	{
		Pressed = true;
		GetComponent<Animator>().Play(animation);
		yield return null;
	}
}
