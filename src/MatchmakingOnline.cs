/*
 * Sets up online quick matches for the matchmaking scene. On Awake it registers itself and its
 * MatchmakingFunctions with GooglePlayOnlineListener, leaves any open room and asks for a new one.
 * It checks the network every five seconds: losing it shows NoInternetMessage, and getting it back
 * starts a new room. Pausing the app leaves the room and returns to Intro.
 */
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames;
using System.Timers;

public class MatchmakingOnline : MonoBehaviour {
    /// <summary>
    /// Signature for successListener and failListener; the response array is passed on as given.
    /// </summary>
    public delegate void MatchmakingEvent(object[] response);
    public MatchmakingFunctions matchmakingFunctions;
    public MatchmakingEvent successListener;
    public MatchmakingEvent failListener;
    public GameObject NoInternetMessage;
    private Timer timer;
    private int playerLevel = 1;
    private bool connected = true;
    /// <summary>
    /// Set from the timer's thread-pool thread and read in Update, so the check and the UI changes
    /// it makes run on the main thread.
    /// </summary>
    private volatile bool checkConnection = false;

    public void Awake()
    {
        matchmakingFunctions.OnBeforeChangeScene += OnBeforeChangeScene;

        matchmakingFunctions.gearsSpinning.SetActive(true);

        GooglePlayOnlineListener.Instance.OnChangeScene(Application.loadedLevelName);
        InitializeOnlineRoom();

        timer = new Timer();
        timer.Interval = 5000;
        // The timer only raises this flag; Update runs the actual check at most once per interval.
        timer.Elapsed += (source, e) => checkConnection = true;
        timer.Start();
    }

    void Update()
    {
        if (checkConnection)
        {
            checkConnection = false;
            CheckInternetConnection(this, null);
        }
    }

    public void resetEnemy()
    {
        matchmakingFunctions.enemyLabel.text = string.Empty;
        matchmakingFunctions.enemyRank.text = string.Empty;
        Destroy(matchmakingFunctions.gameFighterGOP2);
        matchmakingFunctions.gearsSpinning.SetActive(true);
    }

    public void InitializeOnlineRoom()
    {
        Debug.Log("Initializing room");
        uint level = (uint)System.Math.Ceiling(playerLevel / 5f);
        GooglePlayOnlineListener.Instance.matchmakingOnline = this;
        GooglePlayOnlineListener.Instance.matchmakingFunctions = matchmakingFunctions;

        // A room that is still connected is left before a new quick game is asked for.
        if (PlayGamesPlatform.Instance.RealTime.IsRoomConnected())
        {
            Debug.Log("Room is still connected, disconnecting");
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        }

        level = 2;

        Debug.Log("Launching Google Play Room initializer");
        // Asks for a quick game with one as both the minimum and the maximum opponent count and
        // level as the variant; GooglePlayOnlineListener receives the results.
        PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, level, GooglePlayOnlineListener.Instance);
    }

    public void LoadFighterChangeSceneAsync(CharacterTypeToPrefab.CharacterType oponentType, string scene)
    {
        StartCoroutine(matchmakingFunctions.LoadFighterChangeScene(oponentType, scene));
    }

    public void LeaveRoom()
    {
        // Does nothing while this component is disabled.
        if (enabled)
        {
            Debug.Log("User pressed back. Leaving room.");
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        }
    }

    public void OnBeforeChangeScene(string scene)
    {
        GooglePlayOnlineListener.Instance.OnChangeScene(scene);
    }

    public void OnDestroy()
    {
        if (timer != null)
        {
            timer.Stop();
        }
        // Clears the listener's reference and unsubscribes, so later scene changes no longer reach
        // this object.
        GooglePlayOnlineListener.Instance.matchmakingFunctions = null;
        matchmakingFunctions.OnBeforeChangeScene -= OnBeforeChangeScene;
        Debug.Log("Destroying MatchMaking");
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        // Resuming does nothing; only going into pause leaves the room and loads Intro.
        if (!pauseStatus)
        {
            return;
        }
        Debug.Log("Application paused [matchmaking]");
        LeaveRoom();
        Debug.Log("Is room connected after pause?" + PlayGamesPlatform.Instance.RealTime.IsRoomConnected());
        Debug.Log("Returning Main Menu");
        Application.LoadLevel("Intro");

    }

    /// <summary>
    /// The parameters are not read; Update passes this and null.
    /// </summary>
    public void CheckInternetConnection(System.Object source, ElapsedEventArgs e)
    {
        NetworkReachability reachability = Application.internetReachability;

        if (reachability == NetworkReachability.NotReachable)
        {
            connected = false;
            NoInternetMessage.SetActive(true);
        }
        else if (!connected)
        {
            // Runs only when the network comes back after being lost, so a steady connection does
            // not recreate the room every five seconds.
            NoInternetMessage.SetActive(false);
            connected = true;
            InitializeOnlineRoom();
        }
    }
}
