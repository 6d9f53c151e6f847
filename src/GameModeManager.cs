/*
 * Chooses the online or offline set of scene objects in Awake, based on the saved Mode preference,
 * and stores the player's mode and difficulty choices. Offline and Survival both use the offline
 * select-character, matchmaking, match-controller and end-of-match objects; any other value,
 * Online included, uses the online set. Each Initialize step changes its pair only when both
 * members are assigned. The two component-based steps expose the chosen component through
 * CurrentSelectCharacterMode and CurrentEndOfMatchMode. The Select methods only write preferences,
 * so their effect appears the next time Awake runs.
 */
using UnityEngine;
using Puppycode.Adapters;
using System;
using Puppycode.Util;
using Puppycode.Net;

public class GameModeManager : MonoBehaviour
{
	public enum HistoryDifficultyEnum
	{
		Normal,
		IronFist,
		OhMyTeeth
	};

	public HistoryDifficultyEnum historyDiffilculty;

	public SelectCharacter selectCharacterOnline;
	public SelectCharacterOffline selectCharacterOffline;
	public GameObject matchMakingOnline;
	public GameObject matchMakingOffline;
	public GameObject matchControllerOnline;
	public GameObject matchControllerOffline;
	public EndOfMatch endOfMatchOnline;
	public EndOfMatchOffline endOfMatchOffline;

	bool onlineWithFriends;

	public SelectCharacterAbstract CurrentSelectCharacterMode 
	{ 
		get; 
		set; 
	}
	public EndOfMatch CurrentEndOfMatchMode 
	{ 
		get; 
		set; 
	}

	void Awake()
	{
		// The default "Offline" gives a player with no saved mode the offline setup.
		if (PlayerPrefs.GetString("Mode", "Offline")=="Offline"
		    || PlayerPrefs.GetString("Mode", "Offline")=="Survival")
		{
			InitializeSelectCharacter(true);
			InitializeMatchMaking(true);
			InitializeMatchController(true);
			InitializeEndOfMatch(true);
		} else
		{
			InitializeSelectCharacter(false);
			InitializeMatchMaking(false);
			InitializeMatchController(false);
			InitializeEndOfMatch(false);
		}
	}

	/// <summary>
	/// If either selector is unassigned, CurrentSelectCharacterMode stays null, and
	/// ConfirmCharacter and BottomSquareSlider both read it.
	/// </summary>
	void InitializeSelectCharacter(bool mode)
	{
		if (selectCharacterOnline != null && selectCharacterOffline != null)
		{
			if (mode)
			{
				selectCharacterOnline.enabled = false;
				CurrentSelectCharacterMode = selectCharacterOffline;
			} else
			{
				selectCharacterOffline.enabled = false;
				CurrentSelectCharacterMode = selectCharacterOnline;
			}
			CurrentSelectCharacterMode.Initialize();
		} else
		{
			return;
		}
	}

	void InitializeMatchMaking(bool mode)
	{
		if (matchMakingOnline != null && matchMakingOffline != null)
		{
			if (mode)
			{
				matchMakingOnline.SetActive(false);
				matchMakingOffline.SetActive(true);
			} else
			{
				matchMakingOffline.SetActive(false);
				matchMakingOnline.SetActive(true);
			}
		} else
		{
			return;
		}
	}

	/// <summary>
	/// This step is virtual, unlike the others, so a subclass can change how match controllers are
	/// chosen.
	/// </summary>
	protected virtual void InitializeMatchController(bool mode)
	{
		if (matchControllerOnline != null && matchControllerOffline != null)
		{
			if (mode)
			{
				matchControllerOnline.SetActive(false);
				matchControllerOffline.SetActive(true);
			} else
			{
				matchControllerOffline.SetActive(false);
				matchControllerOnline.SetActive(true);
			}
		} else
		{
			return;
		}
	}

	void InitializeEndOfMatch(bool mode)
	{
		if (endOfMatchOnline != null && endOfMatchOffline != null)
		{
			if (mode)
			{
				endOfMatchOnline.enabled = false;
				CurrentEndOfMatchMode = endOfMatchOffline;
			} else
			{
				endOfMatchOffline.enabled = false;
				CurrentEndOfMatchMode = endOfMatchOnline;
			}
			CurrentEndOfMatchMode.Initialize();
		} else
		{
			return;
		}
	}

	public void ConfirmCharacter()
	{
		CurrentSelectCharacterMode.ConfirmCharacter();
	}

	public void SelectOnlineMode()
	{
		PlayerPrefs.SetString("Mode", "Online");
		PlayerStatistics.RegisterEvent("Online mode selected");
	}

	public void SetOnlineWithFriends()
	{
		onlineWithFriends = true;
	}

	public void SelectOfflineMode()
	{
		PlayerPrefs.SetString("Mode", "Offline");
		PlayerStatistics.RegisterEvent("Story mode selected");
	}

	public void SelectSurvivalMode()
	{
		PlayerPrefs.SetString("Mode", "Survival");
		PlayerStatistics.RegisterEvent("Survival mode selected");
		// The survival score resets to 0 whenever survival is chosen.
		PlayerPrefs.SetInt("SurvivalPoints", 0);
	}

	public void SelectEasyDifficulty()
	{
		// Stores the enum member's name as text, so this method saves "Normal" and the next two
		// save "IronFist" and "OhMyTeeth".
		PlayerPrefs.SetString("Difficulty", Enum.GetName(typeof(HistoryDifficultyEnum), HistoryDifficultyEnum.Normal));
		PlayerStatistics.RegisterEvent("Normal Difficulty selected");
	}

	public void SelectNormalDifficulty()
	{
		PlayerPrefs.SetString("Difficulty", Enum.GetName(typeof(HistoryDifficultyEnum), HistoryDifficultyEnum.IronFist));
		PlayerStatistics.RegisterEvent("IronFist Difficulty selected");
	}

	public void SelectHardDifficulty()
	{
		PlayerPrefs.SetString("Difficulty", Enum.GetName(typeof(HistoryDifficultyEnum), HistoryDifficultyEnum.OhMyTeeth));
		PlayerStatistics.RegisterEvent("OhMyTeeth Difficulty selected");
	}
}
