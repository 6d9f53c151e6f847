/*
 * Connects the shared match logic in MatchControllerFunctions to the online opponent. On Awake it
 * registers with GooglePlayOnlineListener and hooks its own handlers into the shared callbacks.
 * After that, finishing an attack or a defense sends it to the peer, and attacks and defense
 * values from the peer are decoded and applied here. It also turns disconnects and pauses into win
 * or loss screens. At match end it updates the daily won and lost counters, reports a score, tears
 * down the room and loads EndOfMatch.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using System.Collections.Generic;
using PuppyBackend.PuppyCloud;
using PuppyBackend;
using PuppySharedData;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using Puppycode.Util;

public class MatchControllerOnline : MonoBehaviour
{
    int onlineMatchesWon = 0;
    int onlineMatchesLost = 0;

    public GameObject onlineNotificationsLabel;

    bool loadingPostMatchScreen = false;

    public MatchControllerFunctions matchControllerFunctions;

    /// <summary>
    /// Converts local time to UTC with the machine's offset, then applies a fixed -8 hours with no
    /// daylight adjustment. Example: 10:00 local at UTC+1 becomes 09:00 UTC and 01:00 Pacific.
    /// </summary>
    DateTime GetPacificStandardTime(DateTime from)
    {
        DateTime utc;

        utc = from.Subtract(TimeZone.CurrentTimeZone.GetUtcOffset(from));

        Debug.Log("local time:  " + from.ToShortTimeString());
        Debug.Log("utc time:  " + utc.ToShortTimeString());
        Debug.Log("Pacific time: " + utc.AddHours(-8).ToShortTimeString());

        return utc.AddHours(-8);
    }

    /// <summary>
    /// Without a connected room the scene goes back to SearchingMatch, though the callbacks below
    /// are still hooked up. Only with a room does it register as the listener's match controller,
    /// which attack, defense and disconnect handling need.
    /// </summary>
    public void Awake()
    {
        Debug.Log("MatchController Starting: room connected? " + PlayGamesPlatform.Instance.RealTime.IsRoomConnected());
        if (!PlayGamesPlatform.Instance.RealTime.IsRoomConnected())
        {
            Application.LoadLevel("SearchingMatch");
        }
        else
        {
            GooglePlayOnlineListener.Instance.matchController = this;
        }
        onlineMatchesWon = PlayerPrefs.GetInt("OnlineMatchesWon", 0);
        onlineMatchesLost = PlayerPrefs.GetInt("OnlineMatchesLost", 0);

        matchControllerFunctions.OnEndPlayerTurn = OwnEndPlayerTurn;
        matchControllerFunctions.OnEndPlayerDefense = OwnEndPlayerDefense;
        matchControllerFunctions.OnEndMatch = OwnEndMatch;
        matchControllerFunctions.OnInitializeGems = OwnInitializeGems;
        matchControllerFunctions.OnUnloadCharacterGems = OwnUnloadCharacterGems;
        matchControllerFunctions.OnDefenseHit = OwnDefenseHit;
    }

    /// <summary>
    /// Sends the serialised attack before playing it locally, so the opponent can apply it while
    /// these animations run.
    /// </summary>
    public void OwnEndPlayerTurn()
    {
        string attackAction = matchControllerFunctions.StringifyPlayerAttack();
        Debug.Log("Attack Completed: " + attackAction);
        GooglePlayOnlineListener.Instance.SendMessage(GooglePlayOnlineListener.messageType.attack, attackAction);
        matchControllerFunctions.PlayPlayerAnimations(onCompletePlayAnimations);
    }

    /// <summary>
    /// A zero defense is not sent, so the opponent keeps the last value sent, or the 0 it set after
    /// its own attack.
    /// </summary>
    public void OwnEndPlayerDefense(bool success)
    {
        if (matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue > 0)
        {
            float defValue = matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue;
            Debug.Log("Defense completed. New defense: " + defValue);
            GooglePlayOnlineListener.Instance.SendMessage(GooglePlayOnlineListener.messageType.defense, defValue);
        }
    }

    /// <summary>
    /// Sends the current defense on every hit, so the opponent's copy follows the value as it
    /// changes.
    /// </summary>
    public void OwnDefenseHit(float acuracy)
    {
        if (matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue > 0)
        {
            GooglePlayOnlineListener.Instance.SendMessage(GooglePlayOnlineListener.messageType.defense, matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue);
        }
    }

    /// <summary>
    /// loadingPostMatchScreen makes this run once even if several end paths fire. The counters
    /// reset when the Pacific day or month is later than the stored one, or when it is January and
    /// the stored month is later. Stored 15 March and now 2 April resets through the month; stored
    /// 20 December and now 3 January resets through the January test.
    /// </summary>
    public void OwnEndMatch(bool win)
    {
        if (!loadingPostMatchScreen)
        {
            loadingPostMatchScreen = true;
            DateTime pst = GetPacificStandardTime(DateTime.Now);
            if (pst.Day > PlayerPrefs.GetInt("LastOnlineDay", 0) || pst.Month > PlayerPrefs.GetInt("LastOnlineMonth", 0) || (PlayerPrefs.GetInt("LastOnlineMonth", 0) > 1 && pst.Month == 1))
            {
                PlayerPrefs.SetInt("LastOnlineDay", pst.Day);
                PlayerPrefs.SetInt("LastOnlineMonth", pst.Month);
                onlineMatchesWon = 0;
                onlineMatchesLost = 0;
                PlayerPrefs.SetInt("OnlineMatchesWon", onlineMatchesWon);
                PlayerPrefs.SetInt("OnlineMatchesLost", onlineMatchesLost);
            }


            if (win)
            {
                PlayerPrefs.SetString("Match_Result", "Win");
                onlineMatchesWon++;
                PlayerPrefs.SetInt("OnlineMatchesWon", onlineMatchesWon);
            }
            else
            {
                PlayerPrefs.SetString("Match_Result", "Lose");
                onlineMatchesLost++;
                PlayerPrefs.SetInt("OnlineMatchesLost", onlineMatchesLost);
                OwnUnloadCharacterGems();
            }

            // Score is 100 per win and 25 per loss since the last reset: 3 wins and 2 losses give
            // 350.
            Social.ReportScore((onlineMatchesWon * 100) + (onlineMatchesLost * 25), "YOUR_LEADERBOARD_ID", (bool success) => { return; });

            Debug.Log(PlayerPrefs.GetString("Match_Result"));
            // The bye is sent while the room is still connected; then the room is left and the
            // listener cleared before the scene changes.
            GooglePlayOnlineListener.Instance.MatchEnded(win);
            if (PlayGamesPlatform.Instance.RealTime.IsRoomConnected())
            {
                PlayGamesPlatform.Instance.RealTime.LeaveRoom();
            }
            GooglePlayOnlineListener.Instance.Destroy();
            Application.LoadLevel("EndOfMatch");
        }
    }

    /// <summary>
    /// Runs after this player's attack animations. If the enemy is at 0 life or below, the match
    /// ends as a win after 3 seconds; otherwise the enemy's defense is zeroed for the next round
    /// and ActivateDefense is called.
    /// </summary>
    private void onCompletePlayAnimations()
    {
        if (matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints <= 0f)
        {
            StartCoroutine(matchControllerFunctions.EndMatch(true, 3.0f));
        }
        else
        {
            matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = 0.0f; //reseting defense
            matchControllerFunctions.ActivateDefense();
        }
    }

    private void onCompleteEnemyAttack()
    {
        matchControllerFunctions.EnablePlayerControl();
    }

    //Functions for online playing:
    public void DoEnemyDefense(float defense)
    {
        // Overwrites the opponent fighter's defense with the value received.
        matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = defense;
    }

    /// <summary>
    /// Expects animation names joined by "|", where an entry "void" is skipped, then "||||", then
    /// three damage numbers joined by "|". Example: "Punch|void|Kick||||10|5|0" plays Punch and
    /// Kick with damages 10, 5 and 0. A string without the separator or without three parsable
    /// numbers is dropped and nothing is applied.
    /// </summary>
    public void DoEnemyAttack(string actionString)
    {
        string[] allParts = actionString.Split(new string[] { "||||" }, StringSplitOptions.None);
        if (allParts.Length < 2)
        {
            Debug.Log("Ignoring malformed attack: " + actionString);
            return;
        }
        string[] damageSet = allParts[1].Split('|');
        float damagePrimary;
        float damageSecondary;
        float damageSpecial;
        if (damageSet.Length < 3
            || !float.TryParse(damageSet[0], out damagePrimary)
            || !float.TryParse(damageSet[1], out damageSecondary)
            || !float.TryParse(damageSet[2], out damageSpecial))
        {
            Debug.Log("Ignoring malformed attack: " + actionString);
            return;
        }
        string[] animList = allParts[0].Split('|');

        PuppySharedData.Action enemyAction = new PuppySharedData.Action();
        enemyAction.Animations = new List<string>();
        for (int i = 0; i < animList.Length; i++)
        {
            if (animList[i] != "void")
            {
                enemyAction.Animations.Add(animList[i]);
            }
        }
        enemyAction.DamagePrimary = damagePrimary;
        enemyAction.DamageSecondary = damageSecondary;
        enemyAction.DamageSpecial = damageSpecial;

        // Damage is applied before the animations play, and control returns to this player when
        // they finish.
        matchControllerFunctions.CalculatePlayerDamage(enemyAction);
        matchControllerFunctions.PlayEnemyAnimations(enemyAction.Animations, onCompleteEnemyAttack);
    }

    /// <summary>
    /// Shows the disconnect notice and ends the match as a win after 3 seconds.
    /// </summary>
    public void EnemyLeaveMatch()
    {
        Debug.Log("Enemy left match. Calling win screen");
        onlineNotificationsLabel.SetActive(true);
        onlineNotificationsLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("ENEMY_DISCONNECTED");
        StartCoroutine(matchControllerFunctions.EndMatch(true, 3.0f));
    }

    public void PlayerLeaveMatch()
    {
        Debug.Log("Player left match. Calling loose screen");
        onlineNotificationsLabel.SetActive(true);
        onlineNotificationsLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("PLAYER_DISCONNECTED");
        StartCoroutine(matchControllerFunctions.EndMatch(false, 3.0f));
    }

    /// <summary>
    /// Going through Instance recreates the listener if Destroy already cleared it, as happens when
    /// OwnEndMatch runs before EndOfMatch loads.
    /// </summary>
    public void OnDestroy()
    {
        GooglePlayOnlineListener.Instance.matchController = null;
        Debug.Log("Destroying MatchController");
    }

    /// <summary>
    /// Only a pause is handled, and it ends the match as a loss for this player; resuming does
    /// nothing.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            return;
        }
        Debug.Log("Application paused [matchController]");
        Debug.Log("Is room connected after pause?" + PlayGamesPlatform.Instance.RealTime.IsRoomConnected());
        PlayerLeaveMatch();
    }

    /// <summary>
    /// Each gem is parented to the player pivot, moved to a far local position and marked as
    /// player-owned.
    /// </summary>
    public void OwnInitializeGems()
    {
        matchControllerFunctions.playerGems = matchControllerFunctions.gemsLoader.GetCharacterGems(matchControllerFunctions.gameFighterGOP1.GetComponent<Character>());
        if (matchControllerFunctions.playerGems.Count > 0)
        {
            foreach (Gem gem in matchControllerFunctions.playerGems)
            {
                gem.transform.parent = matchControllerFunctions.gameFighterPivotPlayer1.transform;
                gem.transform.localPosition = new Vector3(1000, 1000, 100);
                gem.owner = Gem.Owner.Player;
            }
        }
    }

    /// <summary>
    /// Deletes every loaded player gem from the player character through gemsLoader, then clears
    /// the stored EnemyGems; OwnEndMatch calls it on a loss.
    /// </summary>
    public void OwnUnloadCharacterGems()
    {
        if(matchControllerFunctions.playerGems != null && matchControllerFunctions.playerGems.Count > 0)
        {
            foreach (Gem gem in matchControllerFunctions.playerGems)
            {
                matchControllerFunctions.gemsLoader.DeleteCharacterGem(matchControllerFunctions.gameFighterGOP1.GetComponent<Character>(), gem);
            }
        }

        PlayerPrefs.SetString("EnemyGems", string.Empty);
    }
}
