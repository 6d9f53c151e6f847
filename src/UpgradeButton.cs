/*
 * Holds a button's type: one of Attack, Defense or Life.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour 
{
	public ButtonTypeEnum ButtonType;

	public enum ButtonTypeEnum 
	{
		Attack,
		Defense,
		Life
	};
}
