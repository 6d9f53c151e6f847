/*
 * Holds a reference to the opponent fighter's pivot object.
 */
using UnityEngine;

public class OpponentRef : MonoBehaviour {
	public GameObject	gameFighterOpponetPivot;
	
}
