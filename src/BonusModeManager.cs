/*
 * Starts a bonus match by enabling BonusController; the mode flag goes unused.
 */
using UnityEngine;

public class BonusModeManager : GameModeManager {
	
	public GameObject BonusController;

	protected override void InitializeMatchController(bool mode)
	{
		BonusController.SetActive(true);
	}

	void Update () 
	{
	
	}
}
