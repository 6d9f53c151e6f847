/*
 * Slides a row of square indicators under the character selector so the selected square stays in
 * the same spot, then enlarges and brightens that square while shrinking and dimming the previous
 * one. Start takes its index from the select-character mode that GameModeManager chose in Awake.
 */
using UnityEngine;

public class BottomSquareSlider : MonoBehaviour {
	
	public GameModeManager gameManager;
	private SelectCharacterAbstract selectCharacterScript;
	public GameObject SquareListContainer;
	private UISprite[] _squares;
	private const float _traslationUnit = 36;
	
	// Use this for initialization
	void Start () 
	{
		_squares = SquareListContainer.GetComponentsInChildren<UISprite>();
		selectCharacterScript = gameManager.CurrentSelectCharacterMode;
		
		int currentSelectedIndex = selectCharacterScript.GetIndexOfCharacterSelected();
		ShowCurrentSquaresList(0,currentSelectedIndex);
	}
	
	public void ShowCurrentSquaresList(int indexBefore, int indexNext)
	{
		// The shift is relative to the previous index: going from index 1 to 3 gives (3-1)*36*-1 =
		// -72, moving the container two squares to the left.
		float traslationDistance = (indexNext - indexBefore) * _traslationUnit * -1;
		SquareListContainer.transform.localPosition = new Vector3(
				SquareListContainer.transform.localPosition.x + traslationDistance,
				SquareListContainer.transform.localPosition.y,
				SquareListContainer.transform.localPosition.z);
		
		UISprite squareBefore = this._squares[indexBefore];				//Square for the before selected index 
		squareBefore.height = 20;
		squareBefore.width = 20;
		squareBefore.color = new Color32(100,100,100,100);
		
		UISprite squareNext = this._squares[indexNext];					//Square for the new selected index 
		squareNext.height = 30;
		squareNext.width = 30;
		squareNext.color = new Color32(255,255,255,255);
	}	
}
