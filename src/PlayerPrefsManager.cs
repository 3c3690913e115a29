/// <summary>
/// PlayerPrefs key names shared by the menus, the game and the online profile.
/// </summary>
public static class PlayerPrefsManager
{
	/// <summary>
	/// Names the PlayerPrefs entries shared across the code, so every reader and writer uses the
	/// same key; each value repeats its constant's name except TUTORIAL.
	/// </summary>
	public const string WELCOME_TEXT_SHOWN = "WELCOME_TEXT_SHOWN";
	/// <summary>
	/// GameOverUIMenu reads this with a default of 0 and raises it only after a won mission, so it
	/// never goes down.
	/// </summary>
	public const string AVAILABLE_MISSION_INDEX = "AVAILABLE_MISSION_INDEX";
	public const string TUTORIAL = "TUTORIAL_";
	public const string LEVEL_REWARDS = "LEVEL_REWARDS";
	public const string PLAYER_XP = "PLAYER_XP";

	/// <summary>
	/// CustomizeUIMenu saves each selected dropdown index under these keys; cloth indexes point
	/// into the current gender's PlayerBody arrays.
	/// </summary>
	public const string PLAYER_GENDER = "PLAYER_GENDER";
	public const string PLAYER_SKIN_COLOR = "PLAYER_SKIN_COLOR";
	public const string PLAYER_TOP_CLOTH_INDEX = "PLAYER_TOP_CLOTH_INDEX";
	public const string PLAYER_BOTTOM_CLOTH_INDEX = "PLAYER_BOTTOM_CLOTH_INDEX";
	public const string PLAYER_SHOES_INDEX = "PLAYER_SHOES_INDEX";
	public const string CAR_TYPE = "CAR_TYPE";
	public const string CAR_COLOR = "CAR_COLOR";
	public const string CAR_RUST = "CAR_RUST";
	public const string CAR_REFLECTION = "CAR_REFLECTION";

	public const string FM_RADIO_STATION_PREFS = "FM_RADIO_STATION_PREFS";
	public const string FM_RADIO_VOLUME_PREFS = "FM_RADIO_VOLUME_PREFS";

	public const string Settings_FMRadioWarnings = "Settings_FMRadioWarnings";
	public const string Settings_InsideCarCrosshair = "Settings_InsideCarCrosshair";
	public const string Settings_HandsTransparency = "Settings_HandsTransparency";
	public const string Settings_RadioLocalDirectory = "Settings_RadioLocalDirectory";
}
