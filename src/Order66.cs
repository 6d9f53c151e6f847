/*
 * Adds a ScriptManager to its object and runs the server script "Order66" with one argument, an
 * array holding one null entry; both callbacks ignore what comes back.
 */
using UnityEngine;
using PuppyBackend.Util;

public class Order66 : MonoBehaviour {

	public void ExecuteOrder66() {
		object[] inputValues = new object[1];

		object[] customParameterInPuppyBackend = new object[1];
		customParameterInPuppyBackend [0] = inputValues;	
		
		ScriptManager scriptManager = gameObject.AddComponent<ScriptManager>();
		scriptManager.RunScript ("Order66", customParameterInPuppyBackend, delegate(object obj) {
			
		}, delegate(object obj) {
		});
	}
}
