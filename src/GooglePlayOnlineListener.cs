/*
 * Runs the two-peer handshake and in-match messaging for a Google Play Games real-time room, as a
 * lazily created singleton that the room calls back into. When the room connects, the first
 * connected participant acts as server and sends a handshake. Both peers then swap character
 * packets, the server draws the turn order, and a confirmation and ready exchange makes each side
 * load the Game scene. During play, attack and defense packets go to the registered
 * MatchControllerOnline, and disconnect or left-room callbacks become a win, a loss or a room
 * restart depending on the current scene and the matchEnded flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames;
using Puppycode.Util;

public class GooglePlayOnlineListener : RealTimeMultiplayerListener
{
    /// <summary>
    /// First byte of every packet, saying how the rest is read: message carries one messageInfo
    /// byte, character carries a character record, attack carries UTF-16 text and defense carries a
    /// float.
    /// </summary>
    public enum messageType : byte { empty = 0, message, character, attack, defense };
    /// <summary>
    /// Second byte of a message packet, naming the handshake step, the turn order or a lifecycle
    /// event.
    /// </summary>
    private enum messageInfo : byte { empty = 0, handshake, firstTurn, secondTurn, confirmation, ready, keepAlive, bye };

    private enum MessagePhase { characterInfo, game };

    /// <summary>
    /// Last scene name passed to OnChangeScene, initially the scene loaded when the listener was
    /// created; the disconnect and left-room handlers branch on "Game" and "SearchingMatch".
    /// </summary>
    private string scene = string.Empty;
    bool showingWaitingRoom = false;
    public MatchmakingFunctions matchmakingFunctions;
    public MatchmakingOnline matchmakingOnline;
    public MatchControllerOnline matchController;
    bool enemyNameLoaded = false;
    bool enemyReady = false;
    bool enemyLeftMatch = false;
    /// <summary>
    /// Set by MatchEnded or by a received bye, after which disconnects in the Game scene no longer
    /// count as the enemy leaving.
    /// </summary>
    public bool matchEnded = false;
    bool reconnectRoom = false;
    MessagePhase messagePhase;
    DateTime lastMessageReceivedTime;
    System.Timers.Timer messageTimer;

    /// <summary>
    /// True on the peer whose id is first in the connected participant list; only that peer answers
    /// a handshake with character data and draws the turn order.
    /// </summary>
    bool IAmServer = false; 

    /// <summary>
    /// Private, so instances come only through Instance or InitializeInstance.
    /// </summary>
    private GooglePlayOnlineListener()
    {
    }

    private static GooglePlayOnlineListener sInstance = null;

    /// <summary>
    /// Creates the listener on first use, including after Destroy or OnChangeScene cleared it, so
    /// callers never get null; a new instance starts with no matchmaking or match controller
    /// references.
    /// </summary>
    public static GooglePlayOnlineListener Instance {
        get {
            if (sInstance == null)
                InitializeInstance();
            return sInstance;
        }
    }

    /// <summary>
    /// The null check makes repeat calls keep the existing listener and its state.
    /// </summary>
    public static void InitializeInstance()
    {
        if (sInstance == null)
        {
            Debug.Log("Initializing Online Listener");
            sInstance = new GooglePlayOnlineListener();
            sInstance.scene = Application.loadedLevelName;
            sInstance.messageTimer = new System.Timers.Timer();
            // Only the server starts the timer, in OnRoomConnected; scene changes, leaving the
            // room and Destroy stop it, and each elapse calls TimeoutClock.
            sInstance.messageTimer.Interval = 10000; //10secs
            sInstance.messageTimer.Elapsed += new System.Timers.ElapsedEventHandler(sInstance.TimeoutClock);
        }
    }

    /// <summary>
    /// Copies the raw UTF-16 code units, two bytes per char, with no terminator: "Hi" becomes 4
    /// bytes.
    /// </summary>
    static byte[] GetBytes(string str)
    {
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    /// <summary>
    /// Reverses GetBytes on a whole received packet, skipping the leading type byte: a 9-byte
    /// packet gives (9 - 1) / 2 = 4 chars.
    /// </summary>
    static string GetString(byte[] bytes)
    {
        char[] chars = new char[(bytes.Length - 1) / sizeof(char)];
        //We start on position 1 of the bytes array because we don't need the header to convert the string
        System.Buffer.BlockCopy(bytes, 1, chars, 0, bytes.Length-1);
        return new string(chars);
    }

    /// <summary>
    /// Builds the 7-byte character record: the stored character type, then six stats taken from the
    /// comma-separated string saved under that type's name (fields 0 to 4 and 7). Each field must
    /// parse as 0 to 255, or byte.Parse throws.
    /// </summary>
    static byte[] CharacterToBytes()
    {
        byte[] result = new byte[7];
        CharacterTypeToPrefab.CharacterType charType = PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType");
        string stats = PlayerPrefs.GetString(Enum.GetName(typeof(CharacterTypeToPrefab.CharacterType), charType), string.Empty);
        string[] strstats = stats.Split(',');
        result[0] = (byte)charType;
        result[1] = byte.Parse(strstats[0]);
        result[2] = byte.Parse(strstats[1]);
        result[3] = byte.Parse(strstats[2]);
        result[4] = byte.Parse(strstats[3]);
        result[5] = byte.Parse(strstats[4]);
        result[6] = byte.Parse(strstats[7]);
        return result;
    }

    /// <summary>
    /// Takes the full received packet, so index 0 is the header, 1 the type and 2 to 7 the stats.
    /// It stores the enemy type and rebuilds an eight-field stats string, filling the two fields
    /// that were not sent with 0 and True. Example: bytes 2 to 7 = 5,6,7,8,9,3 give
    /// "5,6,7,8,9,0,True,3".
    /// </summary>
    static void BytesToCharacter(byte[] charBytes)
    {
        CharacterTypeToPrefab.CharacterType type = (CharacterTypeToPrefab.CharacterType)charBytes[1];
        PuppyPlayerPrefs.Serialize("EnemyCharacterType", type);
        string charstring = charBytes[2].ToString();
        charstring += "," + charBytes[3].ToString();
        charstring += "," + charBytes[4].ToString();
        charstring += "," + charBytes[5].ToString();
        charstring += "," + charBytes[6].ToString();
        charstring += ",0"; 
        charstring += ",True";
        charstring += "," + charBytes[7].ToString();
        PlayerPrefs.SetString("nextEnemyStats", charstring);
        sInstance.matchmakingFunctions.LoadGameFighterOponent(type);
    }

    void TimeoutClock(System.Object source, System.Timers.ElapsedEventArgs e)
    {

    }

    /// <summary>
    /// Both peers run the same test, so the peer listed first becomes server and opens with a
    /// handshake while the other waits for it. A failed connection changes nothing.
    /// </summary>
    public void OnRoomConnected(bool success)
    {
        if (success)
        {
            Debug.Log("Room connected succesfully.");
            //Determine server by first particpant on list
            if (PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants()[0].ParticipantId == PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId)
            {
                IAmServer = true;
                Debug.Log("Configuring as Server");
                Debug.Log("Sending handshake.");
                SendMessage(messageType.message, messageInfo.handshake);
                messageTimer.Start();
            }
            else
            {
                IAmServer = false;
            }
        }
    }

    /// <summary>
    /// Null or empty packets are dropped without touching lastMessageReceivedTime; every other
    /// packet, including those ignored as malformed, refreshes it at the end.
    /// </summary>
    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        if (data == null || data.Length < 1)
        {
            return;
        }

        messageType type = (messageType)data[0];

        switch (type)
        {
            // Handshake order: the server sends handshake, the client echoes it, and the server
            // sends its character. The client stores that and sends its own, the server stores it
            // and sends the turn order for the client, and the client stores that order and
            // confirms. The server answers with ready, the client echoes ready, and each side
            // loads Game when it receives ready.
            case messageType.message:
                if (data.Length < 2)
                {
                    break;
                }
                messageInfo message = (messageInfo)data[1];
                switch (message)
                {
                    case messageInfo.ready:
                        Debug.Log("Received ready");
                        // Only the client echoes, so the exchange ends after one ready in each
                        // direction.
                        if (!IAmServer)
                        {
                            Debug.Log("Not the server, responding with ready");
                            SendMessage(messageType.message, messageInfo.ready);
                        }
                        Debug.Log("Loading game");
                        matchmakingOnline.LoadFighterChangeSceneAsync(CharacterTypeToPrefab.CharacterType.Bonus, "Game");
                        messagePhase = MessagePhase.game;
                        break;
                    // Sent only by the server; the receiver stores the named order and confirms
                    // it.
                    case messageInfo.firstTurn:
                        PlayerPrefs.SetString("TurnOrder", "First");
                        SendMessage(messageType.message, messageInfo.confirmation);
                        break;
                    case messageInfo.secondTurn:
                        PlayerPrefs.SetString("TurnOrder", "Second");
                        SendMessage(messageType.message, messageInfo.confirmation);
                        break;
                    case messageInfo.handshake:
                        if (IAmServer)
                        {
                            Debug.Log("Handshake received. Starting sending character data");
                            SendMessage(messageType.character, CharacterToBytes());
                        }
                        else
                        {
                            Debug.Log("Handshake received. Returning handshake");
                            SendMessage(messageType.message, messageInfo.handshake);
                        }
                        break;
                    case messageInfo.keepAlive:
                        Debug.Log("Received keepalive");
                        break;
                    case messageInfo.bye:
                        Debug.Log("Received bye");
                        matchEnded = true;
                        break;
                    // Only the server sends turn orders, so in this flow only the server receives
                    // confirmation and starts the ready exchange.
                    case messageInfo.confirmation:
                        Debug.Log("Received turn confirmation, sending ready");
                        SendMessage(messageType.message, messageInfo.ready);
                        break;
                }
                break;
            case messageType.character:
                // A valid packet is 8 bytes: header, type and six stats, with a type byte that
                // names a defined character type.
                if (data.Length < 8 || !Enum.IsDefined(typeof(CharacterTypeToPrefab.CharacterType), (CharacterTypeToPrefab.CharacterType)data[1]))
                {
                    Debug.Log("Ignoring malformed character data");
                    break;
                }
                Debug.Log("Received character data");
                BytesToCharacter(data);
                if (IAmServer)
                {
                    // Random.Range with int bounds excludes the upper bound, so this picks 1 or 2
                    // with equal odds. The server stores its own order and sends the other one: on
                    // 1 it goes first and tells the client secondTurn.
                    if (UnityEngine.Random.Range(1, 3) == 1)
                    {
                        Debug.Log("Sending second turn");
                        PlayerPrefs.SetString("TurnOrder", "First");
                        SendMessage(messageType.message, messageInfo.secondTurn);
                    }
                    else
                    {
                        Debug.Log("Sending first turn");
                        PlayerPrefs.SetString("TurnOrder", "Second");
                        SendMessage(messageType.message, messageInfo.firstTurn);
                    }
                }
                else
                {
                    Debug.Log("Sending character data");
                    SendMessage(messageType.character, CharacterToBytes());
                }

                break;
            case messageType.attack:
                // A packet holding only the header gives an empty string, which DoEnemyAttack
                // rejects because it lacks the "||||" separator.
                string action = GetString(data);
                Debug.Log("Attack received: " + action);
                matchController.DoEnemyAttack(action);

                break;
            case messageType.defense:
                // A defense packet is the header plus the 4 bytes of a float in BitConverter's
                // native byte order.
                if (data.Length < 1 + sizeof(float))
                {
                    break;
                }
                matchController.DoEnemyDefense(BitConverter.ToSingle(data, 1));
                break;          
        }

        lastMessageReceivedTime = DateTime.Now;
    }

    /// <summary>
    /// Game and SearchingMatch keep the listener; any other scene stops the timer and drops the
    /// singleton, so the next Instance access builds a fresh one.
    /// </summary>
    public void OnChangeScene(string level)
    {
        scene = level;
        Debug.Log("Scene loaded: " + scene);
        switch (scene)
        {
            case "Game":
                if (enemyLeftMatch)
                    matchController.EnemyLeaveMatch();
                break;

            case "SearchingMatch":
                break;

            default:
                Debug.Log("Unknown Scene loaded");
                Debug.Log("Destroying Online Listener");
                messageTimer.Stop();
                sInstance = null;
                break;
        }
    }

    public void OnRoomSetupProgress(float progress)
    {
        Debug.Log("room setup progress: " + progress);
    }

    /// <summary>
    /// Handled as a peer disconnect for that one participant.
    /// </summary>
    public void OnParticipantLeft(Participant participant)
    {
        Debug.Log("Participant left...");
        OnPeersDisconnected(new string[1] { participant.ParticipantId });
    }

    public void OnPeersConnected(string[] participantIds)
    {
        Debug.Log("Peers connected");   
    }

    /// <summary>
    /// In Game before the match has ended, the opponent disappearing counts as a win for this
    /// player. During SearchingMatch the room is left and rebuilt so that matchmaking starts again.
    /// </summary>
    public void OnPeersDisconnected(string[] participantIds)
    {
        Debug.Log("Peers disconnected on scene: " + scene);
        if (scene == "Game" && !matchEnded)
        {
            matchController.EnemyLeaveMatch();
        }
        else if(scene == "SearchingMatch")
        {
            matchmakingOnline.resetEnemy();
            Debug.Log("Leaving room");
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
            Debug.Log("Reinitializing room");
            matchmakingOnline.InitializeOnlineRoom();
        }
    }

    /// <summary>
    /// A control packet is exactly two bytes, type then info, sent reliably to every participant.
    /// </summary>
    void SendMessage(messageType type, messageInfo message)
    {
        Debug.Log("Sending message: [" + type.ToString() + "] " + message.ToString());
        byte[] messageData = { (byte)type, (byte)message };
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageData);
        lastMessage = messageData;
    }

    /// <summary>
    /// Prepends the type byte to a copy of the payload, so a 4-byte float becomes a 5-byte packet.
    /// </summary>
    public void SendMessage(messageType type, byte[] data)
    {
        Debug.Log("Sending message: [" + type.ToString() + "] (binary data)");
        byte[] messageData = new byte[data.Length + 1];
        messageData[0] = (byte)type;
        data.CopyTo(messageData, 1);

        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageData);
        lastMessage = messageData;
    }

    public void SendMessage(messageType type, float value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        SendMessage(type, bytes);
    }

    public void SendMessage(messageType type, string value)
    {
        byte[] bytes = GetBytes(value);
        SendMessage(type, bytes);
    }

    /// <summary>
    /// Leaving the room while still in Game with no ended match counts as this player leaving and
    /// shows the loss screen. In SearchingMatch the room is rebuilt only when reconnectRoom is set
    /// and matchmakingFunctions is present, and the flag is cleared first so that happens once.
    /// </summary>
    public void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom called on scene: " + scene);

        messageTimer.Stop();
        if (scene == "SearchingMatch")
        {
            if ((matchmakingFunctions != null) && (reconnectRoom))
            {
                Debug.Log("Reconnecting room");
                reconnectRoom = false;
                matchmakingOnline.InitializeOnlineRoom();
            }
        }
        else if (scene == "Game" && !matchEnded)
        {
            Debug.Log("Match didn't end. Sending loose screen");
            matchController.PlayerLeaveMatch();
        }
    }

    /// <summary>
    /// Latest packet sent, header included, recorded by each SendMessage overload.
    /// </summary>
    private byte[] lastMessage;

    /// <summary>
    /// matchEnded is set before bye goes out, so the disconnect that follows when the room is left
    /// is not read as the enemy leaving.
    /// </summary>
    public void MatchEnded(bool result)
    {
        matchEnded = true;
        SendMessage(messageType.message, messageInfo.bye);
    }

     /// <summary>
     /// Leaves the room only if it is still connected, then stops the timer and clears the
     /// singleton.
     /// </summary>
     public void Destroy()
    {
        if (PlayGamesPlatform.Instance.RealTime.IsRoomConnected())
        {
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
        }
        messageTimer.Stop();
        sInstance = null;
    }
}
