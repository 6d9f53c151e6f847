using UnityEngine;

/// <summary>
/// One look of a character: its icon in the skin grid and the animations it plays with. The skin
/// id is also its index in the character's skin list.
/// </summary>
[System.Serializable]
public class Skin {
	public int skinId;
	public bool unlocked;
	public Sprite iconSprite;
	public RuntimeAnimatorController animationController;
}
