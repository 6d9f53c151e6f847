/*
 * Exposes the Gem on the referenced socket's first child, or null, and discards any assignment.
 */
using UnityEngine;

public class UnequipGemChooser : MonoBehaviour {

	public GemSocket gem;
	public Gem GemToUnequip{
		get{
			if(gem != null && gem.gameObject.transform.childCount > 0){
			return	gem.gameObject.transform.GetChild(0).GetComponent<Gem>();
			}else{
				return null;
			}

		}
		set{
		}
	}

}
