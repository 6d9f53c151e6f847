/*
 * Wraps Google Play Games for leaderboards, achievements and a single cloud save file.
 * ShowRanking, ShowAchievements, IncrementAchievement and the save and load calls first check that
 * the user is logged in and Play Games is initialized; if not, they only log a warning. A save
 * turns PlayerPrefs and the store balance into newline-separated text and commits it. A load
 * parses that text back into PlayerPrefs and raises OnSaveGameRead. The line order written by
 * OnFileOpenedToSave must match the order read by OnSavedGameDataRead.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialFunctions
{
    public enum Achievements
    {
        Fail_all_one_turn,
        Defeat_moolk,
        Kill_100_dinammite,
        kill_100_kassandra,
        kill_100_fightonator,
        kill_100_vinnie,
        kill_100_xraptor,
        kill_100_moolk,
        perfect_one_turn,
        complete_1000_attacks
    }

    public delegate void OnSaveGameReadEvent();
    public delegate void OnSaveGameWrittenEvent();

    /// <summary>
    /// OnSaveGameRead fires once a started load ends on any of the handled paths, but not when
    /// LoadPlayerPrefsFromCloud skips because the check fails; OnSaveGameWritten fires only after a
    /// successful commit.
    /// </summary>
    public static OnSaveGameReadEvent OnSaveGameRead;
    public static OnSaveGameWrittenEvent OnSaveGameWritten;

    /// <summary>
    /// Written as the first line of each save; loading restores data only from version 4 and above
    /// and clears all local prefs for older versions.
    /// </summary>
    private const String SAVE_VERSION = "4";

    /// <summary>
    /// Each current Achievements value has a case; a value without one would give an empty ID.
    /// </summary>
    private static string AchievementToId(Achievements achievement)
    {
        string id = string.Empty;

        switch (achievement)
        {
            case Achievements.Fail_all_one_turn:
                id = "ACHIEVEMENT_ID_FAIL_ALL_ONE_TURN";
                break;
            case Achievements.Defeat_moolk:
                id = "ACHIEVEMENT_ID_DEFEAT_MOOLK";
                break;
            case Achievements.Kill_100_dinammite:
                id = "ACHIEVEMENT_ID_KILL_100_DINNAMITE";
                break;
            case Achievements.kill_100_kassandra:
                id = "ACHIEVEMENT_ID_KILL_100_KASSANDRA";
                break;
            case Achievements.kill_100_fightonator:
                id = "ACHIEVEMENT_ID_KILL_100_FIGHTONATOR";
                break;
            case Achievements.kill_100_vinnie:
                id = "ACHIEVEMENT_ID_KILL_100_VINNIE";
                break;
            case Achievements.kill_100_xraptor:
                id = "ACHIEVEMENT_ID_KILL_100_XRAPTOR";
                break;
            case Achievements.kill_100_moolk:
                id = "ACHIEVEMENT_ID_KILL_100_MOOLK";
                break;
            case Achievements.perfect_one_turn:
                id = "ACHIEVEMENT_ID_PERFECT_ONE_TURN";
                break;
            case Achievements.complete_1000_attacks:
                id = "ACHIEVEMENT_ID_COMPLETE_1000_ATTACKS";
                break;
        }

        return id;
    }

    public static void ShowRanking()
    {
        if (PlayGamesPersistentData.Instance.UserLogged && PlayGamesPersistentData.Instance.playGamesInitialized) {
            Debug.Log("Play Games initialized and user logged, showing scoreboard");
            ShowRankingGoogleGames(); 
        }
        else
        {
            Debug.LogWarning("Trying to show ranking without initializing Play Games. Skipping.");
        }
    }

    public static void ShowAchievements()
    {
        if (PlayGamesPersistentData.Instance.UserLogged && PlayGamesPersistentData.Instance.playGamesInitialized)
        {
            Debug.Log("Showing achievements");
            Social.ShowAchievementsUI();
        }
        else
        {
            Debug.LogWarning("Trying to show achievemet without initializing Play Games. Skipping.");
        }
    }

    /// <summary>
    /// Opens the leaderboard UI without the login check that ShowRanking performs.
    /// </summary>
    public static void ShowRankingGoogleGames() {
        PlayGamesPlatform.Instance.ShowLeaderboardUI();      
    }

    /// <summary>
    /// cuantity matters only for incremental achievements; the one-shot ones are reported at 100
    /// percent whatever its value.
    /// </summary>
    public static void IncrementAchievement(Achievements achievement, int cuantity = 1)
    {
        if (PlayGamesPersistentData.Instance.UserLogged && PlayGamesPersistentData.Instance.playGamesInitialized)
        {
            Debug.Log("Aumentando logro: " + achievement);
            string achievementId = AchievementToId(achievement);
            Debug.Log("ID del logro: " + achievementId);

            // These three are unlocked in one step through Social.ReportProgress; all others are
            // incremented by cuantity through Play Games.
            switch (achievement)
            {
                case Achievements.Fail_all_one_turn:
                case Achievements.Defeat_moolk:
                case Achievements.perfect_one_turn:
                    Debug.Log("Logro no incremental.");
                    Social.ReportProgress(achievementId, 100d, success =>
                    {
                        Debug.Log("Resultado de activación del logro: " + success);
                    });
                    break;
                default:
                    Debug.Log("Logro incremental.");
                    PlayGamesPlatform.Instance.IncrementAchievement(achievementId, cuantity, success =>
                    {
                        Debug.Log("Resultado del incremento del logro: " + success);
                    });
                    break;
            }
        }
        else
        {
            Debug.LogWarning("Trying to register achievement without initializing Play Games. Skipping.");
        }
    }

    public static void SavePlayerPrefsToCloud()
    {
        if (PlayGamesPersistentData.Instance.UserLogged && PlayGamesPersistentData.Instance.playGamesInitialized)
        {
            openCloudFile(OnFileOpenedToSave);
        }
        else
        {
            Debug.LogWarning("Trying to save game file without initializing Play Games. Skipping.");
        }
    }

    public static void LoadPlayerPrefsFromCloud()
    {
        if (PlayGamesPersistentData.Instance.UserLogged && PlayGamesPersistentData.Instance.playGamesInitialized)
        {
            openCloudFile(OnFileOpenedToLoad);
        }
        else
        {
            Debug.LogWarning("Trying to load save game without initializing Play Games. Skipping.");
        }
    }

    static void openCloudFile(Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
        Debug.Log("Opening cloud save file");
        // Save and load use the same file name. ReadCacheOrNetwork allows a cached copy, and
        // UseOriginal settles conflicts automatically by keeping the original version.
        savedGame.OpenWithAutomaticConflictResolution("randomfighters.sav", DataSource.ReadCacheOrNetwork,
             ConflictResolutionStrategy.UseOriginal, callback);
    }

    /// <summary>
    /// Runs once the file is open for saving; after a failed open nothing is written and
    /// OnSaveGameWritten does not fire.
    /// </summary>
    public static void OnFileOpenedToSave(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            string stringToSave = string.Empty;
            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
            PlayerStatistics.Statistics globalStatistics = new PlayerStatistics.Statistics();

            Debug.Log("Save file opened");

            Debug.Log("Building save for characters data");
            // Writes three lines per character (statistics, skins and the base entry) and skips
            // Void, Moolk and Bonus. With the current enum that covers Dinnamite, Vinnie,
            // Kassandra, XRaptor and Fightonator, 15 lines. A missing key becomes an empty line,
            // so the count stays fixed.
            foreach (string characterName in Enum.GetNames(typeof(CharacterTypeToPrefab.CharacterType)))
            {
                if (characterName != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Void) &&
                    characterName != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Moolk) &&
                    characterName != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Bonus))
                {
                    stringToSave += PlayerPrefs.GetString(characterName + "Statistics", string.Empty) + "\n";
                    stringToSave += PlayerPrefs.GetString(characterName + "Skins", string.Empty) + "\n";
                    stringToSave += PlayerPrefs.GetString(characterName, string.Empty) + "\n";
                }   
            }

            Debug.Log("Building global saved data");
            // The header has five lines: version, showAds, BISON_DOLAR balance,
            // PlayerCharacterType and GlobalStatistics, so character data starts at line index 5.
            // No stored string may contain a newline, or each later field shifts by one on load.
            string saveGame = SAVE_VERSION;
            saveGame += "\n";

            saveGame +=  PlayerPrefs.GetInt("showAds", 1).ToString();
            saveGame += "\n";
            saveGame += Soomla.Store.VirtualCurrencyStorage.GetBalance(StoreAssets.BISON_DOLAR).ToString();
            saveGame += "\n";
            saveGame += PlayerPrefs.GetString("PlayerCharacterType");
            saveGame += "\n";
            saveGame += PlayerPrefs.GetString("GlobalStatistics");
            saveGame += "\n";
            saveGame += stringToSave;

            Debug.Log("Save text completed: ");
            Debug.Log(saveGame);

            // The played time in the save's metadata is the TimePlayed value of GlobalStatistics,
            // read as seconds.
            globalStatistics.loadData("GlobalStatistics");
            TimeSpan elapsedTime = TimeSpan.FromSeconds(globalStatistics.getData("TimePlayed"));
            builder = builder.WithUpdatedPlayedTime(elapsedTime);

            ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
            // The text is stored as UTF-8 bytes, and OnSavedGameWritten receives the result of the
            // commit.
            savedGame.CommitUpdate(game, builder.Build(), System.Text.Encoding.UTF8.GetBytes(saveGame), OnSavedGameWritten);
        }
        else
        {
            Debug.Log("Failed opening file to save");
        }
    }

    public static void OnFileOpenedToLoad(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("File opened: " + status);

        if (status == SavedGameRequestStatus.Success)
        {
            ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
            Debug.Log("Reading file");
            savedGame.ReadBinaryData(game, OnSavedGameDataRead);
        }
        else
        {
            Debug.Log("Failed opening file to read");
            // After a failed open, OnSaveGameRead still fires here, so listeners hear about this
            // outcome too.
            if (OnSaveGameRead != null)
            {
                OnSaveGameRead();
            }
        }
    }

    public static void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            // Splitting the current 20-line save on newlines gives 21 entries; the last one is
            // empty because the text ends with a newline.
            string[] gameData = System.Text.Encoding.UTF8.GetString(data).Split('\n');
            Debug.Log("file decoded");
            Debug.Log("File Content: ");
            Debug.Log(System.Text.Encoding.UTF8.GetString(data));

            // An empty file splits into a single empty string, so one entry counts as no save:
            // ReturningPlayer becomes 0 and nothing else changes. A longer file marks a returning
            // player before parsing starts, even if parsing then fails.
            if (gameData.Length > 1)
            {
                PlayerPrefs.SetInt("ReturningPlayer", 1);
                int gameDataIndex = 0;
                int saveVersion = 0;

                try
                {
                    // A non-numeric first line throws here, and nothing is restored.
                    saveVersion = int.Parse(gameData[0]);

                    // For example, a file starting with 3 goes to the else branch, where DeleteAll
                    // clears every local PlayerPrefs key.
                    if (saveVersion >= 4)
                    {
                        PlayerPrefs.SetInt("showAds", int.Parse(gameData[1]));
                        Soomla.Store.VirtualCurrencyStorage.SetBalance(StoreAssets.BISON_DOLAR, int.Parse(gameData[2]));
                        PlayerPrefs.SetString("PlayerCharacterType", gameData[3]);
                        PlayerPrefs.SetString("GlobalStatistics", gameData[4]);

                        gameDataIndex = 5;

                        foreach (string characterName in Enum.GetNames(typeof(CharacterTypeToPrefab.CharacterType)))
                        {
                            if (characterName != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Void) &&
                                characterName != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Moolk) &&
                                characterName != Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), CharacterTypeToPrefab.CharacterType.Bonus))
                            {
                                // Reads back in the same character order, with the same
                                // exclusions, three lines each, so indices 5 to 19 for the current
                                // enum.
                                PlayerPrefs.SetString(characterName + "Statistics", gameData[gameDataIndex]);
                                gameDataIndex++;
                                PlayerPrefs.SetString(characterName + "Skins", gameData[gameDataIndex]);
                                gameDataIndex++;
                                PlayerPrefs.SetString(characterName, gameData[gameDataIndex]);
                                gameDataIndex++;
                            }
                        }
                    }
                    else
                    {
                        PlayerPrefs.DeleteAll();
                    }
                }
                catch (Exception ex)
                {
                    // Values set before the failing line stay set; a file that is too short, for
                    // example, throws IndexOutOfRangeException partway through the character loop.
                    Debug.LogError("Failed reading savegame data: ");
                    Debug.LogError(ex.Message);
                }
            }
            else
            {
                PlayerPrefs.SetInt("ReturningPlayer", 0);
                Debug.Log("savefile is empty");
            }
        }
        else
        {
            Debug.Log("Failed retrieving savegame data");
        }

        // Reached after success, after a failed status and after a caught parse error alike.
        if (OnSaveGameRead != null)
        {
            OnSaveGameRead();
        }
    }

    public static void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // A failure is only logged, and OnSaveGameWritten is not raised.
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("File saved");
            if(OnSaveGameWritten != null)
            {
                OnSaveGameWritten();
            }
        }
        else
        {
            Debug.Log("Failed save file");
        }
    }
}
