/*
 * Runs the loading screen between the menu and a game scene. It picks a random background with its
 * credit line and a tooltip for the game type, fades in and slowly pushes the camera forward.
 * After loadingDuration seconds it either fades into nextScene or, for online games, creates or
 * joins a Photon room. Photon reports the outcome by calling the public On... methods by name,
 * which Start enables with CacheSendMonoMessageTargets. On a failure, a localized message is
 * stored in GlobalValues.mainMenuError, any menu music is stopped and the screen fades back to the
 * main menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI : MonoBehaviour {
    //ui
    public string nextScene;
    /// <summary>
    /// Number of seconds LoadNewScene waits before it starts the scene change or the room request.
    /// </summary>
    public float loadingDuration = 0.5f;
    public Text tooltipText;
    public Text pictureAuthorText;

    public SpriteRenderer background;
    /// <summary>
    /// pictureAuthors is indexed in parallel with backgroundsList, so the author at index k is
    /// credited for sprite k; it needs at least as many entries.
    /// </summary>
    public Sprite[] backgroundsList;
    public string[] pictureAuthors;

    //status
    private bool fading = false;
    /// <summary>
    /// Starting speed, in units per second, at which Update moves the camera along z; Update lowers
    /// it toward zero.
    /// </summary>
    public float cameraMovementSpeed = 0.1f;

    // Use this for initialization
    void Start()
    {
        // Registers this component type so that Photon's message callbacks, such as OnCreatedRoom,
        // reach it.
        PhotonNetwork.CacheSendMonoMessageTargets(this.GetType());
        Cursor.visible = false;

        //random background
        int index = Random.Range(0, backgroundsList.Length);
        background.sprite = backgroundsList[index];
        pictureAuthorText.text = pictureAuthors[index];

        //tooltips
        if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION) {
            // Mission tooltips are keyed by mission index, so index 2 reads
            // "UI.Menu.Loading.Tooltip.Mission.2". The other game types pass a key prefix to
            // LanguageLoader.randomLanguageText.
            tooltipText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Loading.Tooltip.Mission." + GlobalValues.Instance.getMissionsIndex());
        }
        else if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS) {
            tooltipText.text = LanguageLoader.randomLanguageText("UI.Menu.Loading.Tooltip.Versus");
        }
        else {
            if(GlobalValues.Instance.getGameMode() == GlobalValues.GameMode.TORNADO_CONTROLLER) {
                tooltipText.text = LanguageLoader.randomLanguageText("UI.Menu.Loading.Tooltip.FeelThePower");
            }
            else {
                tooltipText.text = LanguageLoader.randomLanguageText("UI.Menu.Loading.Tooltip.FreeRoaming");
            }
        }

        // Fades in from black over 3 seconds while the coroutine counts down.
        Fader.UnFade(Color.black, 3f);

        StartCoroutine(LoadNewScene());
    }

    // Update is called once per frame
    void Update () {
        // z grows by cameraMovementSpeed*deltaTime but is capped at -8, so the camera never goes
        // past z = -8. The speed then drops by 0.015 per second, clamped at 0. With the default
        // 0.1 it stops after about 6.7 seconds, having moved about 0.33 units.
        Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, Mathf.Min(-8, Camera.main.transform.localPosition.z + cameraMovementSpeed * Time.deltaTime));
        cameraMovementSpeed = Mathf.Max(0, cameraMovementSpeed - 0.015f * Time.deltaTime);
    }

    IEnumerator LoadNewScene() {
        yield return new WaitForSeconds(loadingDuration);

        //network game
        if(GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS || GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING) {
            //set playername and scores
            ScoreExtensions.reset(PhotonNetwork.player);

            //already connected due to loading back into play after round
            if(PhotonNetwork.room != null) {
                //has to load scene again, but only as masterclient
                if(PhotonNetwork.isMasterClient) {
                    PhotonNetwork.LoadLevelAsync(nextScene);
                }
            }

            //establish connection
            else {
                Debug.Log("Connecting to server: " + GlobalValues.Instance.onlineValues.roomName);

                // A private room's name is the room name and password joined by an underscore, so
                // name "abc" with password "123" gives room "abc_123", and a joiner must supply
                // both. Private rooms are created with IsVisible false so they stay out of room
                // lists.
                switch(GlobalValues.Instance.onlineValues.onlineTask) {
                    case OnlineValues.Task.CREATE_PRIVATE:
                        RoomOptions options = new RoomOptions() { MaxPlayers = GlobalValues.Instance.onlineValues.maxPlayers, IsVisible = false };
                        PhotonNetwork.CreateRoom(GlobalValues.Instance.onlineValues.roomName + "_" + GlobalValues.Instance.onlineValues.roomPassword, options, null);
                        break;
                    case OnlineValues.Task.CREATE_PUBLIC:
                        RoomOptions optionsPublic = new RoomOptions() { MaxPlayers = GlobalValues.Instance.onlineValues.maxPlayers };
                        PhotonNetwork.CreateRoom(GlobalValues.Instance.onlineValues.roomName, optionsPublic, null);
                        break;
                    case OnlineValues.Task.JOIN_PRIVATE:
                        PhotonNetwork.JoinRoom(GlobalValues.Instance.onlineValues.roomName + "_" + GlobalValues.Instance.onlineValues.roomPassword);
                        break;
                    case OnlineValues.Task.JOIN_PUBLIC:
                        PhotonNetwork.JoinRoom(GlobalValues.Instance.onlineValues.roomName);
                        break;
                }
            }

            yield return null;
        }

        //load level
        else {
            // Offline games skip Photon entirely and fade straight into nextScene over 3 seconds.
            Fader.Fade(nextScene, new Color(0, 0, 0, 0), 3f);
            yield return null;
        }
    }

    /*
     * Network callbacks
     */
    public void OnCreatedRoom() {
        // Only the client that created the room gets this callback, so it loads nextScene; joining
        // clients only reach OnJoinedRoom.
        Debug.Log("OnCreatedRoom");

        ScoreExtensions.reset(PhotonNetwork.player);

        //connected to room and then hopefully triggers OnJoinedRoom on all clients
        PhotonNetwork.LoadLevelAsync(nextScene);
    }
    public void OnJoinedRoom() {
        Debug.Log("OnJoinedRoom");

        ScoreExtensions.reset(PhotonNetwork.player);
    }
    /// <summary>
    /// Each failure handler follows the same path: it stores a localized message in
    /// GlobalValues.mainMenuError for the main menu, stops MenuMusic if one exists and fades to the
    /// "Main Menu" scene.
    /// </summary>
    public void OnPhotonCreateRoomFailed() {
        Debug.Log("OnPhotonCreateRoomFailed got called. This can happen if the room exists (even if not visible). Try another room name.");
        GlobalValues.Instance.mainMenuError = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.Create");

        if(FindObjectOfType<MenuMusic>() != null) {
            FindObjectOfType<MenuMusic>().StopMusic();
        }
        Fader.Fade("Main Menu", Color.black, 1.0f);
    }
    public void OnPhotonJoinRoomFailed(object[] cause) {
        Debug.Log("OnPhotonJoinRoomFailed got called. This can happen if the room is not existing or full or closed.");
        // Public and private join failures get different texts; any task other than JOIN_PUBLIC
        // gets the private text.
        if(GlobalValues.Instance.onlineValues.onlineTask == OnlineValues.Task.JOIN_PUBLIC) {
            GlobalValues.Instance.mainMenuError = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.JoinPublic");
        }
        else {
            GlobalValues.Instance.mainMenuError = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.JoinPrivate");
        }

        if(FindObjectOfType<MenuMusic>() != null) {
            FindObjectOfType<MenuMusic>().StopMusic();
        }
        Fader.Fade("Main Menu", Color.black, 1.0f);
    }
    public void OnPhotonRandomJoinFailed() {
        Debug.Log("OnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.");
        if(GlobalValues.Instance.onlineValues.onlineTask == OnlineValues.Task.JOIN_PUBLIC) {
            GlobalValues.Instance.mainMenuError = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.JoinPublic");
        }
        else {
            GlobalValues.Instance.mainMenuError = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.JoinPrivate");
        }

        if(FindObjectOfType<MenuMusic>() != null) {
            FindObjectOfType<MenuMusic>().StopMusic();
        }
        Fader.Fade("Main Menu", Color.black, 1.0f);
    }

    public void OnDisconnectedFromPhoton() {
        // A dropped connection and a failed connection attempt both use the connect error text.
        Debug.Log("Disconnected from Photon.");
        GlobalValues.Instance.mainMenuError = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.Connect");

        if(FindObjectOfType<MenuMusic>() != null) {
            FindObjectOfType<MenuMusic>().StopMusic();
        }
        Fader.Fade("Main Menu", Color.black, 1.0f);
    }
    public void OnFailedToConnectToPhoton(object parameters) {
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.ServerAddress);
        GlobalValues.Instance.mainMenuError = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.Connect");

        if(FindObjectOfType<MenuMusic>() != null) {
            FindObjectOfType<MenuMusic>().StopMusic();
        }
        Fader.Fade("Main Menu", Color.black, 1.0f);
    }
}
