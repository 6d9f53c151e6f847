using UnityEngine;

/// <summary>
/// Shows the result of the last match (PlayerPrefs Match_Result: Win, Lose or BonusLose) and the
/// experience it gave (XpGainedLastCombat).
/// </summary>
public class EndOfMatch : MonoBehaviour {

	public UILabel resultLabel;
	public UILabel experienceLabel;

	public void Initialize()
	{
		switch(PlayerPrefs.GetString("Match_Result", "Lose"))
		{
		case "Win":
			resultLabel.text = "You win!";
			break;
		case "BonusLose":
			resultLabel.text = "Time is up!";
			break;
		default:
			resultLabel.text = "You lose";
			break;
		}

		experienceLabel.text = "+" + PlayerPrefs.GetInt("XpGainedLastCombat", 0) + " XP";
	}
}
