/*
 * Drives the online part of the menu on top of Photon. When enabled it connects to the Photon
 * server. Then, depending on the global game type and online mode, it shows a game-mode chooser, a
 * room name and password dialog, or a status line. Each choice made here writes the game mode,
 * player limit, room name and task into GlobalValues.Instance.onlineValues. After joinLobby, the
 * first room list update picks or names a room and starts the loading fade, and
 * doingOnlineOperation keeps later updates from repeating that. A disconnect or a failed
 * connection hands an error to mainMenu and hides this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class NetworkUIMenu : Photon.PunBehaviour
{
    public MainUIMenu mainMenu;
    public GameObject gameModeChooser;
    public GameObject gameModeChooserSelectedObject;
    public GameObject namePasswordDialog;
    public GameObject namePasswordDialogSelectedObject;
    public InputField roomNameText;
    public InputField roomPasswordText;
    public Text connectButtonText;
    public Text statusText;
    public Text onlinePlayersCountText;

    /// <summary>
    /// Set by joinPublicGame and joinPrivateGame so that OnReceivedRoomListUpdate acts on one
    /// update only. It is never set back to false in this class.
    /// </summary>
    bool doingOnlineOperation = false;
    void OnEnable()
    {
        // Refreshes Photon's cache of components that receive its callback messages, so this newly
        // enabled instance gets OnConnectedToMaster and the other callbacks below.
        PhotonNetwork.CacheSendMonoMessageTargets(this.GetType());

        // When already connected, no new connection is made and the screen is chosen at once,
        // using the same dispatch as OnConnectedToMaster.
        if (!PhotonNetwork.connected)
        {
            statusText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.ConnectingLobby");
            showStatusText();

            // Lobby statistics are what feed OnLobbyStatisticsUpdate with player and room counts.
            PhotonNetwork.EnableLobbyStatistics = true;
            PhotonNetwork.MaxResendsBeforeDisconnect = 7;
            PhotonNetwork.QuickResends = 3;

            // A connect is started only from the fresh PeerCreated state; in any other unconnected
            // state the status text just waits for callbacks. Passing Application.version as the
            // game version keeps clients of different builds apart.
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated)
            {
                PhotonNetwork.ConnectUsingSettings(Application.version);
            }
        }
        else
        {
            switch (GlobalValues.Instance.gameType)
            {
                case GlobalValues.GameType.ONLINE_FREE_ROAMING:
                    playFreeRoaming();
                    break;
                default:
                    playVersus();
                    break;
            }
        }
    }

    /// <summary>
    /// JOIN_PRIVATE gets the dialog's object; every other mode, including any not listed, gets the
    /// chooser's.
    /// </summary>
    public GameObject getSelectObject()
    {
        switch (GlobalValues.Instance.onlineMode)
        {
            case GlobalValues.OnlineMode.PLAY_PUBLIC:
                return gameModeChooserSelectedObject;
            case GlobalValues.OnlineMode.CREATE_PRIVATE:
                return gameModeChooserSelectedObject;
            case GlobalValues.OnlineMode.JOIN_PRIVATE:
                return namePasswordDialogSelectedObject;
            default:
                return gameModeChooserSelectedObject;
        }
    }

    /// <summary>
    /// This helper and the two below each show exactly one of the three panels and hide the other
    /// two.
    /// </summary>
    private void showGameModeChooser()
    {
        gameModeChooser.SetActive(true);
        namePasswordDialog.SetActive(false);
        statusText.gameObject.SetActive(false);
    }

    private void showRoomNamePasswordDialog()
    {
        gameModeChooser.SetActive(false);
        namePasswordDialog.SetActive(true);
        statusText.gameObject.SetActive(false);
    }

    private void showStatusText()
    {
        gameModeChooser.SetActive(false);
        namePasswordDialog.SetActive(false);
        statusText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Free roaming always uses photo mode, morning and clear weather. PLAY_PUBLIC allows 10
    /// players and goes straight to joinLobby. Both private modes allow 8 players and open the
    /// dialog, labelling its button Create or Join.
    /// </summary>
    public void playFreeRoaming()
    {
        GlobalValues.Instance.gameMode = GlobalValues.GameMode.PHOTO;
        GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.MORNING;
        GlobalValues.Instance.weather = GlobalValues.Weather.CLEAR;

        // A fresh OnlineValues drops any task, room name or password left from an earlier attempt.
        GlobalValues.Instance.onlineValues = new OnlineValues();

        switch (GlobalValues.Instance.onlineMode)
        {
            case GlobalValues.OnlineMode.PLAY_PUBLIC:
                GlobalValues.Instance.onlineValues.maxPlayers = 10;
                joinLobby();
                break;
            case GlobalValues.OnlineMode.CREATE_PRIVATE:
                GlobalValues.Instance.onlineValues.maxPlayers = 8;
                showRoomNamePasswordDialog();
                connectButtonText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.CreateButton");
                break;
            case GlobalValues.OnlineMode.JOIN_PRIVATE:
                GlobalValues.Instance.onlineValues.maxPlayers = 8;
                showRoomNamePasswordDialog();
                connectButtonText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.JoinButton");
                break;
        }
    }

    /// <summary>
    /// Public and create-private versus games first pick a mode in the chooser. Join-private goes
    /// straight to the name and password dialog.
    /// </summary>
    public void playVersus()
    {
        switch (GlobalValues.Instance.onlineMode)
        {
            case GlobalValues.OnlineMode.PLAY_PUBLIC:
                showGameModeChooser();
                break;
            case GlobalValues.OnlineMode.CREATE_PRIVATE:
                showGameModeChooser();
                connectButtonText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.CreateButton");
                break;
            case GlobalValues.OnlineMode.JOIN_PRIVATE:
                showRoomNamePasswordDialog();
                connectButtonText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.JoinButton");
                break;
        }
    }

    /// <summary>
    /// Chooser option 0 gives 2 players, 1 gives 4 and 2 gives 8. Any other index keeps
    /// OnlineValues' default maxPlayers. Public play then joins the lobby, and private modes open
    /// the dialog.
    /// </summary>
    public void choosePhoto(int optionIndex)
    {
        GlobalValues.Instance.gameMode = GlobalValues.GameMode.PHOTO;
        GlobalValues.Instance.onlineValues = new OnlineValues();
        
        switch (optionIndex)
        {
            case 0:
                GlobalValues.Instance.onlineValues.maxPlayers = 2;
                break;
                    
            case 1:
                GlobalValues.Instance.onlineValues.maxPlayers = 4;
                break;
                    
            case 2:
                GlobalValues.Instance.onlineValues.maxPlayers = 8;
                break;
        }
        
        switch (GlobalValues.Instance.onlineMode)
        {
            case GlobalValues.OnlineMode.PLAY_PUBLIC:
                joinLobby();
                break;
            case GlobalValues.OnlineMode.CREATE_PRIVATE:
                showRoomNamePasswordDialog();
                break;
            case GlobalValues.OnlineMode.JOIN_PRIVATE:
                showRoomNamePasswordDialog();
                break;
        }
    }
    
    /// <summary>
    /// Same flow as choosePhoto, with OUTBREAK as the game mode.
    /// </summary>
    public void chooseSurvive(int optionIndex)
    {
        GlobalValues.Instance.gameMode = GlobalValues.GameMode.OUTBREAK;
        GlobalValues.Instance.onlineValues = new OnlineValues();
        
        switch (optionIndex)
        {
            case 0:
                GlobalValues.Instance.onlineValues.maxPlayers = 2;
                break;
                    
            case 1:
                GlobalValues.Instance.onlineValues.maxPlayers = 4;
                break;
                    
            case 2:
                GlobalValues.Instance.onlineValues.maxPlayers = 8;
                break;
        }
        
        switch (GlobalValues.Instance.onlineMode)
        {
            case GlobalValues.OnlineMode.PLAY_PUBLIC:
                joinLobby();
                break;
            case GlobalValues.OnlineMode.CREATE_PRIVATE:
                showRoomNamePasswordDialog();
                break;
            case GlobalValues.OnlineMode.JOIN_PRIVATE:
                showRoomNamePasswordDialog();
                break;
        }
    }
    
    /// <summary>
    /// Same flow as choosePhoto, with TORNADO_CONTROLLER as the game mode.
    /// </summary>
    public void chooseTornadoController(int optionIndex)
    {
        GlobalValues.Instance.gameMode = GlobalValues.GameMode.TORNADO_CONTROLLER;
        GlobalValues.Instance.onlineValues = new OnlineValues();
        
        switch (optionIndex)
        {
            case 0:
                GlobalValues.Instance.onlineValues.maxPlayers = 2;
                break;
                    
            case 1:
                GlobalValues.Instance.onlineValues.maxPlayers = 4;
                break;
                    
            case 2:
                GlobalValues.Instance.onlineValues.maxPlayers = 8;
                break;
        }

        switch (GlobalValues.Instance.onlineMode)
        {
            case GlobalValues.OnlineMode.PLAY_PUBLIC:
                joinLobby();
                break;
            case GlobalValues.OnlineMode.CREATE_PRIVATE:
                showRoomNamePasswordDialog();
                break;
            case GlobalValues.OnlineMode.JOIN_PRIVATE:
                showRoomNamePasswordDialog();
                break;
        }
    }

    public void joinLobby()
    {
        // With scene sync on, clients in a room load whatever scene the master client loads.
        PhotonNetwork.automaticallySyncScene = true;
        if (string.IsNullOrEmpty(PhotonNetwork.playerName))
        {
            // Random.Range with ints excludes the upper bound, so names run from "Guest1" to
            // "Guest9998".
            PhotonNetwork.playerName = "Guest" + UnityEngine.Random.Range(1,9999);
        }

        statusText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.ConnectingLobby");
        showStatusText();
        // Joining the lobby produces OnReceivedRoomListUpdate, which completes the choice of room.
        PhotonNetwork.JoinLobby();
    }

    private void joinPublicGame()
    {
        // Set before the scan so that further room list updates are ignored.
        doingOnlineOperation = true;
        RoomInfo[] roomsList = PhotonNetwork.GetRoomList();
        foreach (RoomInfo roomInfo in roomsList)
        {
            // Rooms are matched by substring on their names. A room qualifies only if it is
            // visible, open and not full, and its name contains the game type, the game mode and
            // Application.version. Its MaxPlayers must also equal the chosen player count. So the
            // name format on the create path below is what lets other players find the room.
            if (roomInfo.IsVisible && roomInfo.IsOpen && roomInfo.PlayerCount < roomInfo.MaxPlayers && roomInfo.Name.Contains(GlobalValues.Instance.gameType.ToString()))
            {
                if (roomInfo.Name.Contains(GlobalValues.Instance.getGameMode().ToString()) && roomInfo.Name.Contains(Application.version) && roomInfo.MaxPlayers == GlobalValues.Instance.onlineValues.maxPlayers)
                {
                    GlobalValues.Instance.onlineValues.onlineTask = global::OnlineValues.Task.JOIN_PUBLIC;
                    GlobalValues.Instance.onlineValues.roomName = roomInfo.Name;
                    
                    // No Photon join call is made here; only the task and room name are recorded
                    // in onlineValues before the fade starts.
                    GlobalValues.Instance.checkRewards();
                    Fader.Fade("Loading", Color.black, 1f);
                    return;
                }
            }
        }
        
        GlobalValues.Instance.onlineValues.onlineTask = global::OnlineValues.Task.CREATE_PUBLIC;
        // When no room matches, a new public name is built as
        // type_mode_version_localShortTime_playerName. The time and player name only make it
        // distinct, so joiners still match on the first three parts.
        GlobalValues.Instance.onlineValues.roomName = GlobalValues.Instance.gameType.ToString() + "_" + GlobalValues.Instance.getGameMode().ToString() + "_" + Application.version + "_" + System.DateTime.Now.ToShortTimeString() + "_" + PhotonNetwork.playerName;
        
        GlobalValues.Instance.checkRewards();
        Fader.Fade("Loading", Color.black, 1f);
    }

    private void joinPrivateGame()
    {
        doingOnlineOperation = true;
        switch (GlobalValues.Instance.onlineMode)
        {
            // Online modes other than the two private ones leave onlineTask as it was.
            case GlobalValues.OnlineMode.CREATE_PRIVATE:
                GlobalValues.Instance.onlineValues.onlineTask = global::OnlineValues.Task.CREATE_PRIVATE;
                break;
            case GlobalValues.OnlineMode.JOIN_PRIVATE:
                GlobalValues.Instance.onlineValues.onlineTask = global::OnlineValues.Task.JOIN_PRIVATE;
                break;
        }
        // The private name is game type, version and the typed text, with no game mode in it.
        // Creator and joiner must therefore type the same text on the same build and game type to
        // meet. Empty input gives "TYPE_VERSION_".
        GlobalValues.Instance.onlineValues.roomName = GlobalValues.Instance.gameType.ToString() + "_" + Application.version + "_" + roomNameText.text;
        GlobalValues.Instance.onlineValues.roomPassword = roomPasswordText.text;
        
        GlobalValues.Instance.checkRewards();
        Fader.Fade("Loading", Color.black, 1f);
    }

    /// <summary>
    /// Runs once the connection to the master server is up. It calls resetTeam on the local player,
    /// then shows the screen for the game type.
    /// </summary>
    public override void OnConnectedToMaster()
    {
        PhotonPlayer player = PhotonNetwork.player;
        player.resetTeam();
        switch (GlobalValues.Instance.gameType)
        {
            case GlobalValues.GameType.ONLINE_FREE_ROAMING:
                playFreeRoaming();
                break;
            default:
                playVersus();
                break;
        }
    }

    public override void OnReceivedRoomListUpdate()
    {
        // Only the first update after a choice does anything. The private paths ignore the list
        // itself but still wait for this update before recording their task.
        if (!doingOnlineOperation)
        {
            switch (GlobalValues.Instance.onlineMode)
            {
                case GlobalValues.OnlineMode.PLAY_PUBLIC:
                    joinPublicGame();
                    break;
                case GlobalValues.OnlineMode.CREATE_PRIVATE:
                    joinPrivateGame();
                    break;
                case GlobalValues.OnlineMode.JOIN_PRIVATE:
                    joinPrivateGame();
                    break;
            }   
        }
    }

    /// <summary>
    /// Both failure callbacks show the same localized connection error and deactivate this menu
    /// object.
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        Debug.Log("Disconnected from Photon.");
        mainMenu.showErrorDialog(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.Connect"));
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// This one is not an override; Photon reaches it by its message name.
    /// </summary>
    public void OnFailedToConnectToPhoton(object parameters)
    {
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.ServerAddress);
        mainMenu.showErrorDialog(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.Connect"));
        this.gameObject.SetActive(false);
    }

    public override void OnLobbyStatisticsUpdate()
    {
        // The parent is activated as well, so the count panel becomes visible on the first
        // statistics update.
        onlinePlayersCountText.gameObject.SetActive(true);
        onlinePlayersCountText.transform.parent.gameObject.SetActive(true);
        // Each localized string acts as a format with {0} filled by the count, and the two parts
        // are joined with " | ".
        onlinePlayersCountText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.PlayersCount"), PhotonNetwork.countOfPlayersInRooms.ToString())
                                    + " | "
                                    + string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.RoomsCount"), PhotonNetwork.countOfRooms.ToString());
    }
}
