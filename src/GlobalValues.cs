/*
 * Holds the game's session-wide settings and player state in one Unity object that survives scene
 * loads and is reached through the static Instance property, which loads the "GlobalValues" prefab
 * from Resources on first use. Awake restores XP, level, display settings and the saved character
 * and vehicle choices from PlayerPrefs. It then checks each choice against level rewards parsed
 * from JSON and resets any locked choice to its default. The per-setting getters return the
 * current mission's MissionValues when gameType is SINGLEPLAYER_MISSION and this object's own
 * fields otherwise. It also keeps the top three photos, builds snapshot file paths and names, and
 * totals saved money lists.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

/// <summary>
/// Only one instance is kept: Awake destroys any later copy, so state written here is shared by
/// every scene.
/// </summary>
public class GlobalValues : MonoBehaviour
{
    public bool isDebug;
    public TextAsset levelRewardsTextAsset;
    public InputControl.eInputState inputMode;

    /// <summary>
    /// Values returned by getUnistormWeatherIndex; they do not follow the order of the Weather
    /// enum.
    /// </summary>
    public const int WEATHER_CLEAR = 11, WEATHER_CLOUDY = 1, WEATHER_LIGHT_RAIN = 2, WEATHER_HEAVY_RAIN = 12;
    public TextAsset InitialFMRadioFile;

    // Time
    private const int ONLINE_PHOTO_GAME_DURATION = 20 * 60;
    /// <summary>
    /// Fixed durations returned by getGameDuration for ONLINE_VERSUS games, chosen by gameMode; 20
    /// * 60 is 1200 and 5 * 60 is 300.
    /// </summary>
    private const int ONLINE_OUTBREAK_GAME_DURATION = 5 * 60;
    private const int ONLINE_TORNADO_CONTROLLER_GAME_DURATION = 20 * 60;

    public Color redTeamColor = Color.red;
    public Color blueTeamColor = Color.blue; 
    public Color neutralTeamColor = Color.yellow;
    /// <summary>
    /// Map size and centre used outside missions; in a mission getMapSquareSize and getMapCenter
    /// read them from MissionValues instead.
    /// </summary>
    public int mapSquareSize = 2048;
    public Vector2 mapCenter = new Vector2(0, 0);

    // Checkout for Menu Error
    public string mainMenuError;

    // Singleton Pattern
    private static GlobalValues instance;

    public string playerName;
    public bool isPlayerConnected;
    public int playerLevel = 1;
    public int playerXP;

    public GameType gameType;
    public GameState gameState;
    public GameMode gameMode;

    public OnlineMode onlineMode;

    public bool moddedGame = false;

    [HideInInspector]
    public PlayerBody.Gender gender;
    [HideInInspector]
    public PlayerBody.SkinColor skinColor;
    [HideInInspector]
    public int topClothIndex, bottomClothIndex, shoesClothIndex;
    [HideInInspector]
    public CarTornado.VehicleType vehicleType;
    [HideInInspector]
    public CarTornado.VehicleColor vehicleColor;
    [HideInInspector]
    public CarTornado.VehicleRust vehicleRust;
    [HideInInspector]
    public CarTornado.VehicleReflection vehicleReflection;


    public int redTeamScore;
    public int blueTeamScore;
    public int neutralTeamScore;

    public List<PhotonPlayer> blueTeamPlayers;
    public List<PhotonPlayer> redTeamPlayers;

    // Misson
    public int missionIndex = -1;

    // FreeRoaming
    public int gameDuration = -1;
    /// <summary>
    /// Free-roaming settings, returned by the matching getters whenever gameType is not
    /// SINGLEPLAYER_MISSION.
    /// </summary>
    public int podsCount = 2;
    public int exposureCount = 20;
    public bool carDamages = true;
    public bool carFuel = true;
    public bool carFMRadio = true;
    public bool useMoney = true;
    public float moneyAtStart = 1000.0f;

    //Environment
    public Weather weather;
    public TimeOfDay timeOfDay;

    /// <summary>
    /// Indexed by missionIndex; the mission getters below read this array directly.
    /// </summary>
    public MissionValues[] missionsValues;

    public OnlineValues onlineValues = new OnlineValues();

    [HideInInspector]
    public int currentGPSUpgrade;
    [HideInInspector]
    public int currentProbeUpgrade;
    [HideInInspector]
    public int currentWindCompassUpgrade;
    [HideInInspector]
    public int currentPortableGasUpgrade;
    [HideInInspector]
    public int currentBandwithUpgrade;
    [HideInInspector]
    public int currentBatteryUpgrade;

    [HideInInspector]
    public bool isUsingMetricSystem;
    [HideInInspector]
    public bool isUsing24HourSystem;

    /// <summary>
    /// Loaded from PlayerPrefs in Awake; the property setter only changes memory and writes nothing
    /// back.
    /// </summary>
    private bool _FMRadioWarnings;
    public bool FMRadioWarnings
    {
        get
        {
            return _FMRadioWarnings;
        }
        set
        {
            _FMRadioWarnings = value;
        }
    }

    private bool _showInsideCarCrosshair;
    public bool showInsideCarCrosshair
    {
        get
        {
            return _showInsideCarCrosshair;
        }
        set
        {
            _showInsideCarCrosshair = value;
        }
    }

    // Multiplier
    public SafeFloat xpMultiplier = new SafeFloat(0);

    /// <summary>
    /// Each entry is one saved amount; getTotalSavedPhotosMoney and getTotalSavedProbeDataMoney sum
    /// them through GetValue.
    /// </summary>
    public List<SafeFloat> savedPhotosMoney = new List<SafeFloat>();
    public List<SafeFloat> savedProbeDataMoney = new List<SafeFloat>();

    public SafeFloat currentMoney = new SafeFloat(0);

    // Money Upgrade Only for Checkpoints and Challenges
    public int currentReplacementTireUpgrade = 1;

    // For objectives
    public int selectedObjectivePlayer = -1;

    /// <summary>
    /// Parallel lists kept by checkNewPhoto: index i of topPhotoBytes is the photo scoring
    /// topPhotoScores[i], highest first.
    /// </summary>
    [HideInInspector]
    public List<int> topPhotoScores = new List<int>();
    [HideInInspector]
    public List<byte[]> topPhotoBytes = new List<byte[]>();

    /// <summary>
    /// Loaded lazily by GetRewardsList and replaced by SetRewardsList.
    /// </summary>
    private LevelRewardsList rewardsList;

    /// <summary>
    /// Returned by GetNewestVersion until SetNewestVersion stores another value.
    /// </summary>
    private string newestVersion = "999.999.999";

    /// <summary>
    /// Loads the list the first time it is needed, or again when its levelRewards is null. JSON
    /// saved in PlayerPrefs under LEVEL_REWARDS takes priority over the bundled text asset.
    /// </summary>
    public LevelRewardsList GetRewardsList()
    {
        if (rewardsList == null || rewardsList.levelRewards == null)
        {
            if (PlayerPrefs.HasKey(PlayerPrefsManager.LEVEL_REWARDS))
                rewardsList = JsonUtility.FromJson<LevelRewardsList>(PlayerPrefs.GetString(PlayerPrefsManager.LEVEL_REWARDS));
            else
                rewardsList = JsonUtility.FromJson<LevelRewardsList>(Instance.levelRewardsTextAsset.text);
        }
        return rewardsList;
    }

    /// <summary>
    /// Replaces the cached list, so later unlock checks use it instead of the PlayerPrefs or
    /// bundled JSON.
    /// </summary>
    public void SetRewardsList(LevelRewardsList rewards)
    {
        rewardsList = rewards;

        foreach (LevelRewards tmp in rewardsList.levelRewards)
        {
            string rewardsString = string.Empty;
            foreach (string reward in tmp.rewards)
            {
                if (rewardsString.Length != 0)
                {
                    rewardsString += ", ";
                }
                rewardsString += reward;
            }
        }
    }
    public string GetNewestVersion()
    {
        return newestVersion;
    }

    public void SetNewestVersion(string version)
    {
        newestVersion = version;
    }

    /// <summary>
    /// True when the version string contains a lowercase 'b' anywhere, for example "1.2.0b3".
    /// </summary>
    public bool isBeta()
    {
        return Application.version.Contains("b");
    }

    /// <summary>
    /// Does nothing when no MainUIMenu is present in the loaded scenes.
    /// </summary>
    public void SetInitialInfoText(string text)
    {
        if (FindObjectOfType<MainUIMenu>() != null)
        {
            FindObjectOfType<MainUIMenu>().SetInitialInfoText(text);
        }
    }

    /// <summary>
    /// When no instance exists, instantiating the prefab runs its Awake, which assigns instance
    /// before this getter returns it.
    /// </summary>
    public static GlobalValues Instance
    {
        get
        {
            if (instance == null)
            {
                Instantiate(Resources.Load("GlobalValues", typeof(GameObject)));
            }
            return instance;
        }
    }

    // Use this for initialization
    private void Awake()
    {
        // A second copy, for example from a scene that also holds the prefab, removes itself so
        // the first instance stays the only one.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this);

        // Must be set before updatePlayerPrefs below: the reward checks go through Instance, which
        // would otherwise instantiate another prefab.
        instance = this;

        // playerLevel has to be known before updatePlayerPrefs, because isRewardUnlocked compares
        // reward levels against it.
        playerXP = PlayerPrefs.GetInt(PlayerPrefsManager.PLAYER_XP, 0);
        playerLevel = OnlineLevel.getLevel(playerXP);

        // Debug mode stays on only when the inspector flag is set and the device identifier
        // matches this fixed string.
        isDebug = isDebug && SystemInfo.deviceUniqueIdentifier == "<debug-device-id>";

        // FMRadio Warnings, 1 = true, 0 = false
        FMRadioWarnings = PlayerPrefs.GetInt(PlayerPrefsManager.Settings_FMRadioWarnings, 1) == 1 ? true : false;
        showInsideCarCrosshair = PlayerPrefs.GetInt(PlayerPrefsManager.Settings_InsideCarCrosshair, 0) == 1 ? true : false;

        // false here means the restored and checked choices are not uploaded through
        // OnlineLevel.SetUserPrefs.
        updatePlayerPrefs(false);
        isUsingMetricSystem = LanguageLoader.isUsingMetricSystem();
        isUsing24HourSystem = LanguageLoader.isUsing24HourSystem();

        // The bundled station list is copied only when the user file is missing, so edits made to
        // an existing file are kept.
        if (!File.Exists(Application.persistentDataPath + "/User_FM_Radio_Stations.txt"))
        {
            File.WriteAllText(Application.persistentDataPath + "/User_FM_Radio_Stations.txt", InitialFMRadioFile.text);
        }
    }

    /// <summary>
    /// Resets each saved appearance choice that the player's level has not unlocked. Clothing
    /// indexes fall back to 0, which isRewardUnlocked always accepts. Clothing is checked only for
    /// MALE and FEMALE, against the reward types for that gender.
    /// </summary>
    public void checkRewards()
    {
        switch (gender)
        {
            case PlayerBody.Gender.MALE:
                if (!isRewardUnlocked(LevelRewards.RewardsType.CLOTH_TOP_MALE, topClothIndex))
                {
                    topClothIndex = 0;
                }

                if (!isRewardUnlocked(LevelRewards.RewardsType.CLOTH_BOTTOM_MALE, bottomClothIndex))
                {
                    bottomClothIndex = 0;
                }

                if (!isRewardUnlocked(LevelRewards.RewardsType.CLOTH_SHOES_MALE, shoesClothIndex))
                {
                    shoesClothIndex = 0;
                }
                break;
            case PlayerBody.Gender.FEMALE:
                if (!isRewardUnlocked(LevelRewards.RewardsType.CLOTH_TOP_FEMALE, topClothIndex))
                {
                    topClothIndex = 0;
                }

                if (!isRewardUnlocked(LevelRewards.RewardsType.CLOTH_BOTTOM_FEMALE, bottomClothIndex))
                {
                    bottomClothIndex = 0;
                }

                if (!isRewardUnlocked(LevelRewards.RewardsType.CLOTH_SHOES_FEMALE, shoesClothIndex))
                {
                    shoesClothIndex = 0;
                }
                break;
            default:
                break;
        }

        // Vehicle enums are checked by their integer value, so an enum member whose value is 0
        // always counts as unlocked.
        if (!isRewardUnlocked(LevelRewards.RewardsType.VEHICLE_TYPE, (int)vehicleType))
        {
            vehicleType = CarTornado.VehicleType.PICKUP_NORMAL;
        }

        if (!isRewardUnlocked(LevelRewards.RewardsType.VEHICLE_COLOR, (int)vehicleColor))
        {
            vehicleColor = CarTornado.VehicleColor.RED;
        }

        if (!isRewardUnlocked(LevelRewards.RewardsType.VEHICLE_RUST, (int)vehicleRust))
        {
            vehicleRust = CarTornado.VehicleRust.FULL;
        }

        if (!isRewardUnlocked(LevelRewards.RewardsType.VEHICLE_REFLECTION, (int)vehicleReflection))
        {
            vehicleReflection = CarTornado.VehicleReflection.NORMAL;
        }
    }

    /// <summary>
    /// Reads the saved appearance from PlayerPrefs, using the defaults given here for missing keys.
    /// It then runs checkRewards, optionally uploads the result, and refreshes the character and
    /// vehicle in the scene. Values reset by checkRewards change only these fields; they are not
    /// written back to PlayerPrefs here.
    /// </summary>
    public void updatePlayerPrefs(bool uploadPrefs)
    {
        gender = (PlayerBody.Gender)PlayerPrefs.GetInt(PlayerPrefsManager.PLAYER_GENDER, (int)PlayerBody.Gender.MALE);
        skinColor = (PlayerBody.SkinColor)PlayerPrefs.GetInt(PlayerPrefsManager.PLAYER_SKIN_COLOR, (int)PlayerBody.SkinColor.FAIR);
        topClothIndex = PlayerPrefs.GetInt(PlayerPrefsManager.PLAYER_TOP_CLOTH_INDEX, 0);
        bottomClothIndex = PlayerPrefs.GetInt(PlayerPrefsManager.PLAYER_BOTTOM_CLOTH_INDEX, 0);
        shoesClothIndex = PlayerPrefs.GetInt(PlayerPrefsManager.PLAYER_SHOES_INDEX, 0);
        vehicleType = (CarTornado.VehicleType)PlayerPrefs.GetInt(PlayerPrefsManager.CAR_TYPE, (int)CarTornado.VehicleType.PICKUP_NORMAL);
        vehicleColor = (CarTornado.VehicleColor)PlayerPrefs.GetInt(PlayerPrefsManager.CAR_COLOR, (int)CarTornado.VehicleColor.RED);
        vehicleRust = (CarTornado.VehicleRust)PlayerPrefs.GetInt(PlayerPrefsManager.CAR_RUST, (int)CarTornado.VehicleRust.FULL);
        vehicleReflection = (CarTornado.VehicleReflection)PlayerPrefs.GetInt(PlayerPrefsManager.CAR_REFLECTION, (int)CarTornado.VehicleReflection.NORMAL);

        checkRewards();

        // Uploads the values after checkRewards has run, so only unlocked choices are sent.
        if (uploadPrefs)
        {
            OnlineLevel.SetUserPrefs((int)gender, (int)skinColor, topClothIndex, bottomClothIndex, shoesClothIndex, (int)vehicleType, (int)vehicleColor, (int)vehicleRust, (int)vehicleReflection);
        }

        // Update player and car
        CharacterAndCarUpdator characterAndCarUpdator = FindObjectOfType<CharacterAndCarUpdator>();

        // Only refreshes when a CharacterAndCarUpdator is present in the loaded scene.
        if (characterAndCarUpdator != null)
        {
            characterAndCarUpdator.updatePlayerBody();
            characterAndCarUpdator.updateVehicle();
        }
    }

    /// <summary>
    /// The result is the Documents folder plus company name, product name and "Snapshots/", ending
    /// with a slash so a file name can be appended directly.
    /// </summary>
    public static string getSnapshotPath()
    {
        return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/" + Application.companyName + "/" +
            Application.productName + "/" + "Snapshots/";
    }

    /// <summary>
    /// Relative to the process working directory, not to the application data folders.
    /// </summary>
    public static string getAudioModPath()
    {
        return Directory.GetCurrentDirectory() + "/" + "Mods/" + "Audio/";
    }

    public static string getLocalMusicPath()
    {
        return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
    }

    public static string getSnapshotFileFormat()
    {
        return ".png";
    }

    public static string getSnapshotFilePrefix()
    {
        return "Snapshot_";
    }

    public static string getSnapshotFileDateFormat()
    {
        return "yyyy-MM-dd_HH-mm-ss";
    }

    /// <summary>
    /// Builds a name such as "Snapshot_&lt;yyyy-MM-dd_HH-mm-ss&gt;_850.png" for a score of 850,
    /// using local time.
    /// </summary>
    public static string getSnapshotFilename(int score)
    {
        return getSnapshotFilePrefix() + System.DateTime.Now.ToString(getSnapshotFileDateFormat()) + "_" + score + getSnapshotFileFormat();
    }

    public int getMissionsIndex()
    {
        return missionIndex;
    }

    /// <summary>
    /// Checks the range, returning a new default MissionValues when missionIndex is -1 or past the
    /// end of missionsValues.
    /// </summary>
    public MissionValues getMissionValues()
    {
        return missionIndex >= 0 && missionsValues.Length > missionIndex ? missionsValues[missionIndex] : new MissionValues();
    }

    /// <summary>
    /// Like the getters that follow, this indexes missionsValues directly in a mission, so it needs
    /// a valid missionIndex whenever gameType is SINGLEPLAYER_MISSION.
    /// </summary>
    public Weather getWeather()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].weather;
        }
        else
        {
            return weather;
        }
    }

    /// <summary>
    /// Maps the effective weather to the constants above. EMPTY and any value without a case give
    /// WEATHER_CLEAR (11).
    /// </summary>
    public int getUnistormWeatherIndex()
    {
        switch (getWeather())
        {
            case Weather.EMPTY:
            case Weather.CLEAR:
                return WEATHER_CLEAR;
            case Weather.CLOUDY:
                return WEATHER_CLOUDY;
            case Weather.LIGHT_RAIN:
                return WEATHER_LIGHT_RAIN;
            case Weather.HEAVY_RAIN:
                return WEATHER_HEAVY_RAIN;
            default:
                return WEATHER_CLEAR;
        }
    }

    /// <summary>
    /// Hours on a 24-hour clock; for example EVENING gives 20.
    /// </summary>
    public static int getTimeOfDayHour(TimeOfDay timeOfDay)
    {
        switch (timeOfDay)
        {
            case TimeOfDay.MORNING:
                return 8;
            case TimeOfDay.AFTERNOON:
                return 16;
            case TimeOfDay.EVENING:
                return 20;
            case TimeOfDay.NIGHT:
                return 23;
            default:
                // Unknown times of day yield noon.
                return 12;
        }
    }

    public TimeOfDay getTimeOfDay()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].timeOfDay;
        }
        else
        {
            return timeOfDay;
        }
    }

    public int getMapSquareSize()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].mapSquareSize;
        }
        else
        {
            return mapSquareSize;
        }
    }

    public Vector2 getMapCenter()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].mapCenter;
        }
        else
        {
            return mapCenter;
        }
    }
    /// <summary>
    /// In missions the mission's own duration is used, and in ONLINE_VERSUS a fixed constant for
    /// the game mode. All other game types use gameDuration, which is -1 unless it has been set.
    /// </summary>
    public int getGameDuration()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].gameDuration;
        }
        // Online
        else if (gameType == GameType.ONLINE_VERSUS)
        {
            switch (gameMode)
            {
                case GameMode.PHOTO:
                    return ONLINE_PHOTO_GAME_DURATION;
                case GameMode.OUTBREAK:
                    return ONLINE_OUTBREAK_GAME_DURATION;
                case GameMode.TORNADO_CONTROLLER:
                    return ONLINE_TORNADO_CONTROLLER_GAME_DURATION;
            }
        }
        // ONLINE_VERSUS also ends up here if gameMode matches none of the three cases.
        return gameDuration;
    }

    public int getExposureCount()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].exposureCount;
        }
        else
        {
            return exposureCount;
        }
    }

    public GameMode getGameMode()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].gameMode;
        }
        else
        {
            return gameMode;
        }
    }

    /// <summary>
    /// -1 outside missions, where no objective score is defined.
    /// </summary>
    public int getObjectiveScore()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].objectiveScore;
        }
        else
        {
            return -1;
        }
    }

    public int getPodsCount()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].podsCount;
        }
        else
        {
            return podsCount;
        }
    }

    public bool carDamagesEnabled()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].carDamages;
        }
        else
        {
            return carDamages;
        }
    }

    public bool carFuelEnabled()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].carFuel;
        }
        else
        {
            return carFuel;
        }
    }

    public bool carFMRadioEnabled()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].carFMRadio;
        }
        else
        {
            return carFMRadio;
        }
    }

    public bool moneyEnabled()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].useMoney;
        }
        else
        {
            return useMoney;
        }
    }

    public float initialMoney()
    {
        if (gameType == GameType.SINGLEPLAYER_MISSION)
        {
            return missionsValues[missionIndex].moneyAtStart;
        }
        else
        {
            return moneyAtStart;
        }
    }

    /// <summary>
    /// Gives the level at which the rewardIndex-th reward of rewardType appears. rewardIndex is
    /// 1-based, counted over all entries in list order, and 0 is the default item at level 0. An
    /// index beyond the number of matching rewards also returns 0.
    /// </summary>
    public static int getRewardUnlockedLevel(LevelRewards.RewardsType rewardType, int rewardIndex)
    {
        if (rewardIndex == 0)
            return 0;

        if (Instance.GetRewardsList() == null || Instance.GetRewardsList().levelRewards == null)
        {
            return 0;
        }

        // count runs across entries, so for rewards [{level 2: VEHICLE_COLOR}, {level 5:
        // VEHICLE_COLOR}], index 2 returns 5.
        var count = 0;
        foreach (LevelRewards tmp in Instance.GetRewardsList().levelRewards)
        {
            foreach (string tmpString in tmp.rewards)
            {
                // Enum.Parse throws ArgumentException when a reward string names no RewardsType
                // member, so every string in the JSON must match a member name.
                LevelRewards.RewardsType tmpType = (LevelRewards.RewardsType)Enum.Parse(typeof(LevelRewards.RewardsType), tmpString);
                if (tmpType == rewardType)
                {
                    count++;
                    if (count == rewardIndex)
                    {
                        return tmp.level;
                    }
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Uses the same 1-based counting as getRewardUnlockedLevel. The matched reward is unlocked
    /// when its level is at or below Instance.playerLevel. Index 0 is always unlocked, and an index
    /// beyond the rewards listed is never unlocked.
    /// </summary>
    public static bool isRewardUnlocked(LevelRewards.RewardsType rewardType, int rewardIndex)
    {
        if (rewardIndex == 0)
            return true;

        if (Instance.GetRewardsList() == null || Instance.GetRewardsList().levelRewards == null)
        {
            return false;
        }

        var count = 0;
        foreach (LevelRewards tmp in Instance.GetRewardsList().levelRewards)
        {
            foreach (string tmpString in tmp.rewards)
            {
                LevelRewards.RewardsType tmpType = (LevelRewards.RewardsType)Enum.Parse(typeof(LevelRewards.RewardsType), tmpString);
                if (tmpType == rewardType)
                {
                    count++;
                    // Once count passes rewardIndex it can't match again, so a reward whose level
                    // is too high ends in the final false.
                    if (count == rewardIndex)
                    {
                        // CHECK FOR REACHED LEVEL
                        if (tmp.level <= Instance.playerLevel)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the parsed reward types of the first entry whose level equals level. The list is
    /// empty when no entry matches or no rewards list is loaded.
    /// </summary>
    public static List<LevelRewards.RewardsType> getRewardUnlockedAtLevel(int level)
    {
        List<LevelRewards.RewardsType> list = new List<LevelRewards.RewardsType>();

        if (Instance.GetRewardsList() == null || Instance.GetRewardsList().levelRewards == null)
        {
            return list;
        }

        foreach (LevelRewards tmp in Instance.GetRewardsList().levelRewards)
        {
            if (tmp.level == level)
            {
                foreach (string tmpString in tmp.rewards)
                {
                    LevelRewards.RewardsType tmpType = (LevelRewards.RewardsType)Enum.Parse(typeof(LevelRewards.RewardsType), tmpString);
                    list.Add(tmpType);
                }
                // Stops at the first matching entry, so a later entry with the same level adds
                // nothing.
                break;
            }
        }
        return list;
    }

    /// <summary>
    /// Replaces both lists rather than clearing them, so a list fetched earlier by another caller
    /// keeps its old contents.
    /// </summary>
    public void resetPhotoTop3()
    {
        topPhotoScores = new List<int>();
        topPhotoBytes = new List<byte[]>();
    }

    /// <summary>
    /// Keeps the best three photos in descending score order and stores each photo next to its
    /// score. The photo is inserted before the first lower score; for example 80 into [90, 70, 50]
    /// gives [90, 80, 70, 50], which the trim cuts to [90, 80, 70]. An equal score is not greater,
    /// so it lands after existing ties.
    /// </summary>
    public void checkNewPhoto(int score, byte[] photo)
    {
        bool insertMatch = false;
        for (int i = 0; i < topPhotoScores.Count; i++)
        {
            if (score > topPhotoScores[i])
            {
                topPhotoScores.Insert(i, score);
                topPhotoBytes.Insert(i, photo);
                insertMatch = true;
                break;
            }
        }
        // A photo lower than or equal to all kept scores is added only while fewer than three are
        // held, so 50 against [90, 70, 50] is dropped.
        if (!insertMatch && topPhotoScores.Count < 3)
        {
            topPhotoScores.Add(score);
            topPhotoBytes.Add(photo);
        }

        // Removes the lowest entries from both lists together so the indexes stay aligned.
        while (topPhotoScores.Count > 3)
        {
            topPhotoScores.RemoveAt(topPhotoScores.Count - 1);
            topPhotoBytes.RemoveAt(topPhotoBytes.Count - 1);
        }
    }

    /// <summary>
    /// Adds up the decoded values; an empty list gives 0.
    /// </summary>
    public float getTotalSavedPhotosMoney()
    {
        float total = 0;
        foreach (SafeFloat saveMoney in savedPhotosMoney)
        {
            total += saveMoney.GetValue();
        }
        return total;
    }

    public float getTotalSavedProbeDataMoney()
    {
        float total = 0;
        foreach (SafeFloat saveMoney in savedProbeDataMoney)
        {
            total += saveMoney.GetValue();
        }
        return total;
    }

    /// <summary>
    /// gameType selects between the mission values and the fields on this object in the getters
    /// above.
    /// </summary>
    public enum GameType
    {
        NONE,
        SINGLEPLAYER_MISSION,
        SINGLEPLAYER_FREE_ROAMING,
        ONLINE_VERSUS,
        ONLINE_FREE_ROAMING
    };

    public enum GameState
    {
        START,
        FINISH,
        DEAD
    };

    public enum GameMode
    {
        PHOTO,
        TORNADO_CONTROLLER,
        OUTBREAK
    };

    public enum OnlineMode
    {
        PLAY_PUBLIC,
        CREATE_PRIVATE,
        JOIN_PRIVATE
    };

    /// <summary>
    /// EMPTY has no case in getTimeOfDayHour and falls to its default.
    /// </summary>
    public enum TimeOfDay
    {
        EMPTY,
        MORNING,
        AFTERNOON,
        EVENING,
        NIGHT
    };

    public enum Weather
    {
        EMPTY,
        CLEAR,
        CLOUDY,
        LIGHT_RAIN,
        HEAVY_RAIN
    };
}
