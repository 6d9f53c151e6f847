using UnityEngine;

/// <summary>
/// Only keeps this object alive across scene loads.
/// </summary>
public class ServerDataManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);
	}
}
