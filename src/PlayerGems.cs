/*
 * Keeps the player's gem list under the "PlayerGems" key, loading it lazily and saving it on
 * assignment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Puppycode.Util;
public class PlayerGems : MonoBehaviour {

	public GemsLoader gemsLoader;
	protected List<Gem> _gems;
	public List<Gem> Gems {
		get{
			if( _gems == null ){
				_gems = PuppyPlayerPrefs.Deserialize<Gem[]>("PlayerGems").ToList();
			}
			return _gems;
		}
		private set{
			Gem[] newValue = value.ToArray();
			PuppyPlayerPrefs.Serialize( "PlayerGems", newValue );
		}
	}
	public GemSocket gem;

	void Awake () {

	}
	
	public void SaveGem (Gem gem){
		if(Gems.Count < 20){
			Gems.Add(gem);
			// Reassigning calls the setter, which saves the list. Adds beyond 20 gems are ignored.
			Gems = Gems;
		}
	}
}
