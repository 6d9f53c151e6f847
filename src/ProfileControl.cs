/*
 * Draws an immediate-mode screen for spending points on punch, kick and special, which start at 2
 * each for a total of 6. Plus buttons raise a category up to 6 while the total is below 10, and
 * minus buttons lower it to no less than 2. Each category is shown as a row of that many square
 * icons. Next is accepted only when the total is exactly 10; it stores the three values under the
 * current player's prefix, resets the prefix to "p1_" and loads the Game scene.
 */
using UnityEngine;
using Puppycode.PuppyScreen;

public class ProfileControl : MonoBehaviour {
	
	private int _totalPoints;
	
	private int _pointsPunch;
	private int _pointsKick;
	private int _pointsSpecial;
	
	public AudioClip sub;
	public AudioClip add;	
	
	void Start () {	
		_totalPoints = 6;
		
		_pointsPunch = 2;	
		_pointsKick = 2;
		_pointsSpecial = 2;
	}
	
	void OnGUI() {
		
		// The player label appears only when the current prefix is "p1_", including when none is
		// saved.
		if(PlayerPrefs.GetString("CurrentPlayer","p1_").Equals("p1_")) {
			GUI.Label(new Rect(PuppyScreen.Width(40), PuppyScreen.Height(1), PuppyScreen.Width(50), PuppyScreen.Height(8)), "Player 1");
		}
		
		GUI.Label(new Rect(PuppyScreen.Width(5), PuppyScreen.Height(7), PuppyScreen.Width(20), PuppyScreen.Height(8)), "Punch");
		GUI.Label(new Rect(PuppyScreen.Width(5), PuppyScreen.Height(37), PuppyScreen.Width(20), PuppyScreen.Height(8)), "Kick");
		GUI.Label(new Rect(PuppyScreen.Width(5), PuppyScreen.Height(67), PuppyScreen.Width(25), PuppyScreen.Height(8)), "Special");
		
		GUIStyle labelstyle = new GUIStyle ();
		labelstyle.fontSize = 50;
		labelstyle.fontStyle = FontStyle.Bold;
		
		// Both textures are loaded from Resources on every OnGUI call.
		Texture minusTexture = (Texture)Resources.Load ("Interface/minus");
		Texture plusTexture = (Texture)Resources.Load ("Interface/plus");
		
		// GUI.Button is the left operand, so the button is drawn every frame; the limits only
		// decide whether a click counts. Since each category stays at 2 or more, the total is
		// always at least 6.
		if (GUI.Button(new Rect(PuppyScreen.Width(5), PuppyScreen.Height(20), PuppyScreen.Width(20), PuppyScreen.Height(8)), minusTexture, labelstyle) && _pointsPunch > 2 && _totalPoints >= 6) {
			_pointsPunch--;
			_totalPoints--;
			
			GetComponent<AudioSource>().PlayOneShot(sub);
		}
		
		if (GUI.Button(new Rect(PuppyScreen.Width(5), PuppyScreen.Height(50), PuppyScreen.Width(20), PuppyScreen.Height(8)), minusTexture, labelstyle) && _pointsKick > 2 && _totalPoints >= 6) {
			_pointsKick--;
			_totalPoints--;
			
			GetComponent<AudioSource>().PlayOneShot(sub);
		}
		
		if (GUI.Button(new Rect(PuppyScreen.Width(5), PuppyScreen.Height(80), PuppyScreen.Width(20), PuppyScreen.Height(8)), minusTexture, labelstyle) && _pointsSpecial > 2 && _totalPoints >= 6) {
			_pointsSpecial--;
			_totalPoints--;
			
			GetComponent<AudioSource>().PlayOneShot(sub);
			
			
		}	
		
		// Example: starting from 2/2/2, four plus clicks reach 10, such as punch 6, kick 2,
		// special 2; after that, every plus button is blocked until a minus click.
		if (GUI.Button(new Rect(PuppyScreen.Width(80), PuppyScreen.Height(20), PuppyScreen.Width(20), PuppyScreen.Height(8)), plusTexture, labelstyle) && _pointsPunch < 6 && _totalPoints < 10) {
			_pointsPunch++;
			_totalPoints++;
			GetComponent<AudioSource>().PlayOneShot(add);
		}
		
		if (GUI.Button(new Rect(PuppyScreen.Width(80), PuppyScreen.Height(50), PuppyScreen.Width(20), PuppyScreen.Height(8)), plusTexture, labelstyle) && _pointsKick < 6 && _totalPoints < 10) {
			_pointsKick++;
			_totalPoints++;
			GetComponent<AudioSource>().PlayOneShot(add);
		}
		
		if (GUI.Button(new Rect(PuppyScreen.Width(80), PuppyScreen.Height(80), PuppyScreen.Width(20), PuppyScreen.Height(8)), plusTexture, labelstyle) && _pointsSpecial < 6 && _totalPoints < 10) {
			_pointsSpecial++;
			_totalPoints++;
			GetComponent<AudioSource>().PlayOneShot(add);
		}
		
		// Selected index -1 and six columns draw a row of icons for display only; the returned
		// selection is ignored.
		GUI.SelectionGrid (new Rect(PuppyScreen.Width(20), PuppyScreen.Height(20), PuppyScreen.Width(60), PuppyScreen.Height(20)), -1, CreateComboArray (_pointsPunch, "Square_Punch"), 6, labelstyle);
		GUI.SelectionGrid (new Rect(PuppyScreen.Width(20), PuppyScreen.Height(50), PuppyScreen.Width(60), PuppyScreen.Height(20)), -1, CreateComboArray (_pointsKick, "Square_Kick"), 6, labelstyle);
		GUI.SelectionGrid (new Rect(PuppyScreen.Width(20), PuppyScreen.Height(80), PuppyScreen.Width(60), PuppyScreen.Height(20)), -1, CreateComboArray (_pointsSpecial, "Square_Special"), 6, labelstyle);
		
		if (GUI.Button (new Rect(PuppyScreen.Width(70), PuppyScreen.Height(5), PuppyScreen.Width(20), PuppyScreen.Height(8)), "Next") && CheckTotalPoints()) {
			
			// Keys join the prefix and a name, for example "p1_pointsPrimary".
			PlayerPrefs.SetInt(PlayerPrefs.GetString("CurrentPlayer","p1_")+"pointsPrimary", _pointsPunch);
			PlayerPrefs.SetInt(PlayerPrefs.GetString("CurrentPlayer","p1_")+"pointsSecondary", _pointsKick);
			PlayerPrefs.SetInt(PlayerPrefs.GetString("CurrentPlayer","p1_")+"pointsSpecial", _pointsSpecial);
			
			PlayerPrefs.SetString ("CurrentPlayer", "p1_");
			
			Application.LoadLevel("Game");	
		}		
	}
	
	private bool CheckTotalPoints() {
		if(_totalPoints == 10) {
			return true;		
		}
		
		return false;
	}
	
	private Texture[] CreateComboArray(int points, string route) {
		
		// The same texture fills every slot, so a value of 4 yields four identical icons and 0
		// yields an empty array.
		Texture square = (Texture)Resources.Load ("Sprites/" + route);
		Texture[] combo = new Texture[points];
		
		for (int cont =0; cont <points; cont ++) {
			combo[cont] = square;	
		}
		
		return combo;
	}
}
