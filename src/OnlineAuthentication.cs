/*
 * Signs the player in through Steam, PlayFab and Photon, then loads title and player data from
 * PlayFab and drives the level, XP and reward widgets. authenticate starts a callback chain: a
 * Steam session ticket logs into PlayFab, the PlayFab login fetches a Photon token, that token
 * becomes Photon's custom authentication values, and then GetGeneralData loads title settings
 * before calling GetUserData. GetUserData copies XP and appearance choices into GlobalValues and
 * PlayerPrefs. Once a player is connected, later XP changes become a progress bar animation that
 * Update runs. OnlineLevel reaches the single instance through Instance to reload data after it
 * writes XP.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.UI;
using SmartLocalization;
using Steamworks;
using System.Text;
using UIWidgets;

public class OnlineAuthentication : MonoBehaviour {

	public GameObject playerPropertiesLoading;
	public GameObject playerLevel;
	public GameObject playerXP;
	public GameObject playerName;
	public GameObject rewardNotification;

	public Progressbar progressbar;
	public ParticleSystem sparks;

	/// <summary>
	/// Scale of the progress bar; every bar value is an XP fraction multiplied by this, so 1000
	/// gives steps of a thousandth of a level.
	/// </summary>
	public int progressBarMaxValue = 1000;
	/// <summary>
	/// Durations in seconds: each timer in Update adds deltaTime divided by its duration, so it
	/// reaches 1 when that time has passed.
	/// </summary>
	private int gainingXPTime = 3;
	private int showingIngameXPTime = 6;
	private int rewardNotificationTime = 5;

	/// <summary>
	/// Handle of the ticket from GetSteamAuthTicket; every failure path cancels it.
	/// </summary>
	private HAuthTicket SteamAuthSessionTicket;

	private static OnlineAuthentication instance;
	
	public Text playerPropertiesLoadingText;
	public Text playerLevelText;
	public Text playerXPText;
	public Text playerNameText;
	public Text rewardText;
	public Text onlinePlayersCountText;

	public bool isIngame;

	/// <summary>
	/// PlayFab ID from the login result, kept until AuthenticateWithPhoton sends it as the username
	/// parameter.
	/// </summary>
	private string _playFabPlayerIdCache;

	private float gainingXPTimer;

	/// <summary>
	/// Player XP within the current level when a gain animation starts; Update adds a growing share
	/// of xpGained to it.
	/// </summary>
	private int savedPlayerXP;
	private bool gainingXP;

	private bool showingIngameXP;
	private float showingIngameXPTimer;

	private int xpGained;

	private float rewardNotificationTimer;

	public static OnlineAuthentication Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		// Keeps the first instance; any later copy destroys its own GameObject, so Instance keeps
		// pointing to the first.
		if (instance) {
			// The victim
			Destroy(gameObject);
		} else {
			instance = this;
		}
	}
	
	// Use this for initialization
	public void Start () {
		//Updates properties UI

		if (playerPropertiesLoading != null) {

			playerPropertiesLoadingText.text = LanguageManager.Instance.GetTextValue ("UI.Menu.Loading");

			playerPropertiesLoading.SetActive (true);
		}

		if (playerLevel != null) {
			playerLevel.SetActive (false);
		}
		
		if (playerXP != null) {
			playerXP.SetActive (false);
		}

		if (playerName != null) {
			playerName.SetActive (false);
		}

		// All bar values below are scaled to progressBarMaxValue, so Max is set to match first.
		progressbar.Max = progressBarMaxValue;

		// In a game scene every panel starts hidden, the loading panel included; Update shows them
		// only while a fresh XP gain is displayed.
		if (isIngame) {
			playerPropertiesLoading.SetActive(false);
			playerLevel.SetActive(false);
			playerXP.SetActive(false);
			playerName.SetActive(false);
		}

		// In debug mode no sign-in starts, so the panels stay as set above.
		if(!GlobalValues.Instance.isDebug) {
			authenticate ();
		}
	}

	public void authenticate() {
		if (SteamManager.Initialized)
		{
			// GetUserData sets isPlayerConnected at its end, so a later call only reloads data
			// instead of logging in again.
			if (!GlobalValues.Instance.isPlayerConnected) {

				string name = Steamworks.SteamFriends.GetPersonaName ();
				PhotonNetwork.playerName = name;

				// The same hex ticket goes to Photon's Steam authentication values and to PlayFab;
				// AuthenticateWithPhoton later replaces these Photon values with custom ones.
				string SteamTicketId = GetSteamAuthTicket();
				
				AuthenticationValues authValues = new AuthenticationValues();
				authValues.AuthType = CustomAuthenticationType.Steam;
				authValues.AddAuthParameter("ticket", SteamTicketId);
				PhotonNetwork.AuthValues = authValues;


				AuthenticateWithPlayFab( SteamTicketId );
			} else {
				GlobalValues.Instance.updatePlayerPrefs(false);
				GetGeneralData();
			}
		} else {
			// Without Steam no online step runs; false is passed to updatePlayerPrefs and the
			// loading text shows the localized error.
			GlobalValues.Instance.updatePlayerPrefs(false);
			playerPropertiesLoadingText.text = LanguageManager.Instance.GetTextValue ("UI.Menu.Error");
		} 
	}

	/// <summary>
	/// Asks Steam for a session ticket in a 2048-byte buffer, trims the buffer to the reported
	/// length and returns it as lowercase hex, two characters per byte, so bytes 0x0A, 0xFF, 0x01
	/// become "0aff01". The handle stays in SteamAuthSessionTicket so error paths can cancel it.
	/// </summary>
	public string GetSteamAuthTicket()
	{
		byte[] data = new byte[ 2048 ]; 
		uint steamTicketLength;
		SteamAuthSessionTicket = SteamUser.GetAuthSessionTicket( data, data.Length,out steamTicketLength  );     
		System.Array.Resize( ref data, (int)steamTicketLength );

		StringBuilder sb = new StringBuilder();

		for(int i = 0; i < steamTicketLength; i++)
		{
			sb.AppendFormat("{0:x2}", data[i]);

		}

		Debug.Log( "GetSteamAuthTicket: " + SteamAuthSessionTicket.ToString());


		return sb.ToString();
	}

	private void AuthenticateWithPlayFab(string SteamTicketId )
	{
		LogMessage("PlayFab authenticating using Steam ID...");
		// CreateAccount makes PlayFab open an account for a Steam user it has not seen; success
		// continues in RequestPhotonToken, failure in OnPlayFabError.
		PlayFabClientAPI.LoginWithSteam(new LoginWithSteamRequest() { SteamTicket = SteamTicketId, CreateAccount = true, TitleId = "YOUR_PLAYFAB_TITLE_ID" }, RequestPhotonToken, OnPlayFabError);
	}

	private void RequestPhotonToken(LoginResult obj)
	{
		LogMessage("PlayFab authenticated. Requesting photon token...");
		//We can player PhotonNetwork.AuthValues.UserId after this event. It is set by Photon Cloud Authenticate
		_playFabPlayerIdCache = obj.PlayFabId;
		// The token is requested for the AppID in the Photon server settings; success continues in
		// AuthenticateWithPhoton.
		PlayFabClientAPI.GetPhotonAuthenticationToken(new GetPhotonAuthenticationTokenRequest() { PhotonApplicationId = PhotonNetwork.PhotonServerSettings.AppID },
			AuthenticateWithPhoton, OnPlayFabError);
	}

	private void AuthenticateWithPhoton(GetPhotonAuthenticationTokenResult obj)
	{
		LogMessage("Photon token acquired. Authentication complete.");
		//We set AuthType to custom, meaning we bring our own, PlayFab authentication procedure.
		var customAuth = new AuthenticationValues { AuthType = CustomAuthenticationType.Custom };
		//We add "username" parameter. Do not let it confuse you: PlayFab is expecting this parameter to contain player PlayFab ID (!) and not username.
		customAuth.AddAuthParameter("username", _playFabPlayerIdCache);    // expected by PlayFab custom auth service
		//We add "token" parameter. PlayFab expects it to contain Photon Authentication Token issues to your during previous step.
		customAuth.AddAuthParameter("token", obj.PhotonCustomAuthenticationToken);
		PhotonNetwork.AuthValues = customAuth;

		GetGeneralData();
	}

	/// <summary>
	/// Shared failure handler for the login and token steps: passes false to updatePlayerPrefs,
	/// shows the error, logs the report and cancels the Steam ticket.
	/// </summary>
	private void OnPlayFabError( PlayFabError obj)
	{
		GlobalValues.Instance.updatePlayerPrefs(false);
		playerPropertiesLoadingText.text = LanguageManager.Instance.GetTextValue ("UI.Menu.Error");
		LogMessage(obj.GenerateErrorReport());
		SteamUser.CancelAuthTicket( SteamAuthSessionTicket );
	}


	public void LogMessage( string message )
	{

		Debug.Log("PlayFab + Photon Example: " + message );
	}

	/// <summary>
	/// Runs three independent timers: the XP gain animation, the in-game XP display and the reward
	/// notification.
	/// </summary>
	void Update () {

		if (gainingXP) {

			gainingXPTimer += Time.deltaTime / gainingXPTime;

			// Bar value is (savedPlayerXP + xpGained × timer) divided by the level's XP span,
			// times progressBarMaxValue. At level 2 the span is 4000 − 1000 = 3000; with 1000 XP
			// into the level and xpGained 1500, halfway through the bar shows (1000 + 750) / 3000
			// × 1000 = 583.
			progressbar.Value = (int)((float)(savedPlayerXP + (int)(xpGained * gainingXPTimer)) / (float)getRelativeMaxXP() * progressBarMaxValue);

			// A full bar means the gain crossed into the next level; newLevelReached stops the
			// animation and redraws from the final XP, so the rest of the gain is not animated.
			if(progressbar.Value >= progressBarMaxValue) {
				newLevelReached();
			}

			// If no level was crossed, the bar ends on the final XP drawn by updatePropertiesUI.
			if(gainingXPTimer >= 1) {

				updatePropertiesUI();

				gainingXP = false;
			}

			
		}

		// In a game scene the panels stay visible for showingIngameXPTime seconds after a gain,
		// then all are hidden and the timer resets.
		if (isIngame && showingIngameXP) {
			
			showingIngameXPTimer += Time.deltaTime / showingIngameXPTime;

			playerLevel.SetActive(true);
			playerXP.SetActive (true);
			playerName.SetActive (true);

			if (showingIngameXPTimer >= 1) {
				showingIngameXPTimer = 0;
				showingIngameXP = false;

				playerPropertiesLoading.SetActive(false);
				playerLevel.SetActive(false);
				playerXP.SetActive (false);
				playerName.SetActive (false);
			}


		}
			
		// The notification hides after rewardNotificationTime seconds; newLevelReached resets this
		// timer each time it shows it.
		if (rewardNotification.activeInHierarchy) {
			
			rewardNotificationTimer += Time.deltaTime / rewardNotificationTime;

			if (rewardNotificationTimer >= 1) {
				rewardNotification.SetActive(false);
			}
		}
	}
	

	/// <summary>
	/// Loads all title data (null Keys) and applies version, info text, XP multiplier and level
	/// rewards to GlobalValues, then chains to GetUserData. Each key read here must be present in
	/// the returned data.
	/// </summary>
	public void GetGeneralData() {

		PlayFabClientAPI.GetTitleData(new GetTitleDataRequest () {Keys = null}, result => {
			if(result.Data == null) {
				playerPropertiesLoadingText.text = "Error";
				SteamUser.CancelAuthTicket( SteamAuthSessionTicket );
				GlobalValues.Instance.updatePlayerPrefs(false);
				return;
			}

			// Beta builds read BETA_VERSION, other builds GAME_VERSION.
			if (GlobalValues.Instance.isBeta ()) {
				GlobalValues.Instance.SetNewestVersion (result.Data["BETA_VERSION"]);
			} else {
				GlobalValues.Instance.SetNewestVersion (result.Data["GAME_VERSION"]);
			}
			GlobalValues.Instance.SetInitialInfoText (result.Data["INITIAL_INFO"]);

			// Parsed with the invariant culture, so "1.5" reads as one and a half on any system
			// locale.
			GlobalValues.Instance.xpMultiplier = new SafeFloat(float.Parse(result.Data["XP_MULTIPLIER"], System.Globalization.CultureInfo.InvariantCulture));

			string LevelUnlock = result.Data["LEVEL_UNLOCK_AWARDS"];
			// The raw JSON is stored in PlayerPrefs before being parsed into the rewards list.
			PlayerPrefs.SetString(PlayerPrefsManager.LEVEL_REWARDS, LevelUnlock);

			GlobalValues.Instance.SetRewardsList(JsonUtility.FromJson<LevelRewardsList>(LevelUnlock));

			//Get Player User Data
			GetUserData();

		}, (error) => {
			Debug.Log(error.GenerateErrorReport());
			GlobalValues.Instance.updatePlayerPrefs(false);
			playerPropertiesLoadingText.text = "Error";
			SteamUser.CancelAuthTicket( SteamAuthSessionTicket );
		});
	}

	public void GetUserData() {

		PlayFabClientAPI.GetUserData(new GetUserDataRequest () {PlayFabId = null, Keys = null}, result => {
			// Without the properties widgets only the disconnected pref update runs and no data is
			// read.
			if (playerPropertiesLoading == null || playerLevel == null || playerXP == null) {
				GlobalValues.Instance.updatePlayerPrefs(false);

				return;
			}

			if(result.Data == null) {
				playerPropertiesLoadingText.text = "Error";
				SteamUser.CancelAuthTicket( SteamAuthSessionTicket );
				GlobalValues.Instance.updatePlayerPrefs(false);
				return;
			}

			playerNameText.text = PhotonNetwork.player.NickName;

			// A player with no XP entry starts at 0 XP, which getLevel maps to level 1.
			if (result.Data.ContainsKey("XP") == false) {
				GlobalValues.Instance.playerXP = 0;	
				GlobalValues.Instance.playerLevel = OnlineLevel.getLevel(GlobalValues.Instance.playerXP);

				updatePropertiesUI();

			} else {

				// While isPlayerConnected is false, XP is set directly; afterwards a changed
				// server XP below the level cap is animated instead.
				if(GlobalValues.Instance.isPlayerConnected && GlobalValues.Instance.playerXP != int.Parse(result.Data["XP"].Value) && GlobalValues.Instance.playerLevel < OnlineLevel.maxOnlineLevel) {

					gainingXP = true;
					// Server XP minus local XP: local 2000 and server 3500 give "+ 1500 pts".
					// savedPlayerXP is read before playerXP is overwritten, so it still measures
					// the old XP within the level.
					xpGained = int.Parse(result.Data["XP"].Value) - GlobalValues.Instance.playerXP;
					playerXPText.text = "+ "+xpGained+ " pts";
					savedPlayerXP = getRelativePlayerXP ();

					//Start XP gaining timer
					gainingXPTimer = 0;

					//Start ingame XP Timer
					showingIngameXPTimer = 0;

					//Update Player XP
					GlobalValues.Instance.playerXP = int.Parse (result.Data["XP"].Value);

					// playerLevel stays unchanged here; newLevelReached updates it if the bar
					// fills. In a game scene this also starts the in-game display.
					showingIngameXP = isIngame;



				} else {
					GlobalValues.Instance.playerXP = int.Parse (result.Data["XP"].Value);
					GlobalValues.Instance.playerLevel = OnlineLevel.getLevel (GlobalValues.Instance.playerXP);

					updatePropertiesUI();
				}

				// The server XP is cached in PlayerPrefs in both branches.
				PlayerPrefs.SetInt(PlayerPrefsManager.PLAYER_XP, int.Parse(result.Data["XP"].Value) );
			}


			//Player Face Model
			if (result.Data.ContainsKey("PLAYER_GENDER") == true) {
				// Appearance and car values are copied only for keys that exist, so missing keys
				// leave the values already in PlayerPrefs.
				PlayerPrefs.SetInt(PlayerPrefsManager.PLAYER_GENDER, int.Parse( result.Data["PLAYER_GENDER"].Value) );
			}
			
			if (result.Data.ContainsKey("PLAYER_SKIN_COLOR") == true) {
				PlayerPrefs.SetInt(PlayerPrefsManager.PLAYER_SKIN_COLOR, int.Parse( result.Data["PLAYER_SKIN_COLOR"].Value) );
			}

			//Player Cloth Model
			if (result.Data.ContainsKey("PLAYER_TOP_CLOTH_INDEX") == true) {
				PlayerPrefs.SetInt(PlayerPrefsManager.PLAYER_TOP_CLOTH_INDEX, int.Parse( result.Data["PLAYER_TOP_CLOTH_INDEX"].Value) );
			}
			
			if (result.Data.ContainsKey("PLAYER_BOTTOM_CLOTH_INDEX") == true) {
				PlayerPrefs.SetInt(PlayerPrefsManager.PLAYER_BOTTOM_CLOTH_INDEX, int.Parse( result.Data["PLAYER_BOTTOM_CLOTH_INDEX"].Value) );
			}
			
			if (result.Data.ContainsKey("PLAYER_SHOES_INDEX") == true) {
				PlayerPrefs.SetInt(PlayerPrefsManager.PLAYER_SHOES_INDEX, int.Parse( result.Data["PLAYER_SHOES_INDEX"].Value) );
			}

			//CAR TYPE
			if (result.Data.ContainsKey("CAR_TYPE") == true) {
				PlayerPrefs.SetInt(PlayerPrefsManager.CAR_TYPE, int.Parse( result.Data["CAR_TYPE"].Value) );
			}
			
			if (result.Data.ContainsKey("CAR_COLOR") == true) {
				PlayerPrefs.SetInt(PlayerPrefsManager.CAR_COLOR, int.Parse( result.Data["CAR_COLOR"].Value) );
			}
			
			if (result.Data.ContainsKey("CAR_RUST") == true) {
				PlayerPrefs.SetInt(PlayerPrefsManager.CAR_RUST, int.Parse( result.Data["CAR_RUST"].Value) );
			}

			if (result.Data.ContainsKey("CAR_REFLECTION") == true) {
				PlayerPrefs.SetInt(PlayerPrefsManager.CAR_REFLECTION, int.Parse( result.Data["CAR_REFLECTION"].Value) );
			}			

			// This success path passes true to updatePlayerPrefs; every failure path passes false.
			GlobalValues.Instance.updatePlayerPrefs(true);

			if (!isIngame) {
				playerPropertiesLoading.SetActive(false);
				playerLevel.SetActive(true);
				playerXP.SetActive (true);
				playerName.SetActive (true);
			}

			// Set last, so later authenticate calls skip login and later XP changes animate.
			GlobalValues.Instance.isPlayerConnected = true;		
		}, (error) => {
			Debug.Log(error.GenerateErrorReport());
			GlobalValues.Instance.updatePlayerPrefs(false);
			playerPropertiesLoadingText.text = "Error";
			SteamUser.CancelAuthTicket( SteamAuthSessionTicket );
		});
	}

	/// <summary>
	/// Shows XP within the current level out of the level's span: at level 3 with 4500 XP that is
	/// 4500 − 4000 = 500 of 9000 − 4000 = 5000, and the bar is 500 / 5000 × 1000 = 100. At or above
	/// maxOnlineLevel the text reads MAX and the bar is full.
	/// </summary>
	private void updatePropertiesUI () {
		playerXPText.text = getRelativePlayerXP () + " / " + getRelativeMaxXP (); 
		playerLevelText.text = GlobalValues.Instance.playerLevel.ToString();
		progressbar.Value = (int)(((float)getRelativePlayerXP () / (float)getRelativeMaxXP ()) * progressBarMaxValue);

		if (GlobalValues.Instance.playerLevel >= OnlineLevel.maxOnlineLevel) {
			playerXPText.text = "MAX";
			progressbar.Value = progressBarMaxValue;
		}
	}

	/// <summary>
	/// Plays sparks, recomputes the level from the already updated playerXP, redraws, ends the gain
	/// animation and shows the rewards unlocked at the new level.
	/// </summary>
	private void newLevelReached () {
		sparks.Play ();

		GlobalValues.Instance.playerLevel = OnlineLevel.getLevel (GlobalValues.Instance.playerXP);
		updatePropertiesUI ();

		gainingXP = false;

		List<LevelRewards.RewardsType> rewardsUnlocked = GlobalValues.getRewardUnlockedAtLevel (GlobalValues.Instance.playerLevel);

		// Only counts of one and two set rewardText; the notification is shown for any nonzero
		// count.
		if (rewardsUnlocked.Count > 0) {

			if(rewardsUnlocked.Count == 1) {
				string rewardText1 = getRewardString(rewardsUnlocked[0]);
				rewardText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.Properties.OneReward"), rewardText1);
			}
			else if(rewardsUnlocked.Count == 2) {
				string rewardText1 = getRewardString(rewardsUnlocked[0]);
				string rewardText2 = getRewardString(rewardsUnlocked[1]);
				rewardText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.Properties.TwoRewards"), rewardText1, rewardText2);
			}

			rewardNotificationTimer = 0;

			rewardNotification.SetActive(true);
		}
	}

	/// <summary>
	/// Male top and bottom share one label, female top and bottom another, both shoe types a third;
	/// unlisted types give an empty string.
	/// </summary>
	private string getRewardString (LevelRewards.RewardsType reward) {

		switch (reward) {
		case LevelRewards.RewardsType.CLOTH_TOP_MALE:
		case LevelRewards.RewardsType.CLOTH_BOTTOM_MALE:
				return LanguageManager.Instance.GetTextValue("UI.Menu.Properties.Reward.MaleCloth");

		case LevelRewards.RewardsType.CLOTH_TOP_FEMALE:
		case LevelRewards.RewardsType.CLOTH_BOTTOM_FEMALE:
				return LanguageManager.Instance.GetTextValue("UI.Menu.Properties.Reward.FemaleCloth");

		case LevelRewards.RewardsType.CLOTH_SHOES_FEMALE:
		case LevelRewards.RewardsType.CLOTH_SHOES_MALE:
			return LanguageManager.Instance.GetTextValue("UI.Menu.Properties.Reward.Shoes");

		case LevelRewards.RewardsType.VEHICLE_TYPE:
				return LanguageManager.Instance.GetTextValue("UI.Menu.Properties.Reward.VehicleType");

		case LevelRewards.RewardsType.VEHICLE_COLOR:
				return LanguageManager.Instance.GetTextValue("UI.Menu.Properties.Reward.VehicleColor");

		case LevelRewards.RewardsType.VEHICLE_RUST:
				return LanguageManager.Instance.GetTextValue("UI.Menu.Properties.Reward.VehicleRust");

		case LevelRewards.RewardsType.VEHICLE_REFLECTION:
				return LanguageManager.Instance.GetTextValue("UI.Menu.Properties.Reward.VehicleReflection");

		}

		return string.Empty;
	}

	/// <summary>
	/// XP earned since the start of the current level.
	/// </summary>
	private int getRelativePlayerXP () {
		return GlobalValues.Instance.playerXP - OnlineLevel.getXPNeededForLevel (GlobalValues.Instance.playerLevel);
	}

	/// <summary>
	/// XP span of the current level; at level 1 it is 1000 − 0 = 1000.
	/// </summary>
	private int getRelativeMaxXP() {
		return OnlineLevel.getXPNeededForLevel (GlobalValues.Instance.playerLevel + 1) - OnlineLevel.getXPNeededForLevel (GlobalValues.Instance.playerLevel);
	}

}
