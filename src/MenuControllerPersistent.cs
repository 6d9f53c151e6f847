/*
 * Lazily created static singleton holding lastMenu; as a plain class it persists across scene
 * loads.
 */
using UnityEngine;

public class MenuControllerPersistent {
	
	private static MenuControllerPersistent _instance;

	public string lastMenu;
	
	public static MenuControllerPersistent instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new MenuControllerPersistent();
			}
			
			return _instance;
		}
	}

}
