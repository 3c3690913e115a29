/*
 * Checks the start and end of matches. The tests cover the loading screen, the offline free
 * roaming start, pausing, and a timed mission through the game over scene. They also check the
 * money and settings chosen in the menus. Text finds a "text <name>: <value>" line in the screen
 * dump and returns the value, or null when that text is not on screen; the other test classes
 * reuse it. Texts gathers ten localised strings under a key prefix, and WithCulture runs code
 * under a given culture and restores the previous one afterwards.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class MatchTests
{
	internal static string Text(string name)
	{
		// Multiline lets ^ and $ match at each line, so the value is the rest of the first line
		// for that name.
		Match line = Regex.Match(Play.Screen(), "^text " + name + ": (.*)$", RegexOptions.Multiline);
		return line.Success ? line.Groups[1].Value : null;
	}

	static string[] Texts(string prefix)
	{
		// Ten keys, the prefix followed by 0 to 9.
		return Enumerable.Range(0, 10).Select(i => LanguageManager.Instance.GetTextValue(prefix + i)).ToArray();
	}

	static void WithCulture(string culture, System.Action run)
	{
		CultureInfo saved = CultureInfo.CurrentCulture;
		// The culture changes number and time formats on screen, and finally restores it even when
		// an assertion throws.
		CultureInfo.CurrentCulture = new CultureInfo(culture);
		try
		{
			run();
		}
		finally
		{
			CultureInfo.CurrentCulture = saved;
		}
	}

	[Fact]
	public void TheLoadingScreenShowsAPictureWithItsAuthorAndAFreeRoamingTipThenLoadsTheLevel()
	{
		Play.Begin("Loading");
		// Sprite names are "blank" plus an index from 0, while the author text counts from 1:
		// sprite blank3 expects "Picture 4 author".
		int picture = int.Parse(Object.FindObjectOfType<SpriteRenderer>().sprite.name.Substring("blank".Length));
		Assert.Equal("Picture " + (picture + 1) + " author", Text("PictureAuthorText"));
		Assert.Contains(Text("TooltipText"), Texts("UI.Menu.Loading.Tooltip.FreeRoaming."));

		Play.Do("wait 4");
		Assert.StartsWith("scene: test\n", Play.Screen());
	}

	[Fact]
	public void TheMatchStartsOfflineWithPlayerCarMoneyClockAndWind()
	{
		WithCulture("en-US", () => {
			Play.Begin("Loading");
			Play.Do("wait 5");
			Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.inRoom);
			Assert.Equal("1000", Text("MoneyLabel"));
			// Under en-US the clock shows 12-hour time with am or pm.
			Assert.Matches(@"^\d\d:\d\d (am|pm)$", Text("GameTimerLabel"));

			GameController game = GameController.Instance;
			Vector3 playerSpawner = GameObject.Find("PlayerSpawner").transform.position;
			Vector3 carSpawner = GameObject.Find("CarSpawner").transform.position;
			Assert.InRange(Vector3.Distance(game.getLocalPlayer().transform.position, playerSpawner), 0f, 1f);
			Assert.InRange(Vector3.Distance(game.getLocalCar().transform.position, carSpawner), 0f, 1f);

			string clock = Text("GameTimerLabel");
			Vector2 wind = game.windDirection;
			// A minute of play must move the clock and change the wind direction.
			Play.Do("wait 60");
			Assert.NotEqual(clock, Text("GameTimerLabel"));
			Assert.NotEqual(wind, game.windDirection);
		});
	}

	[Fact]
	public void PauseStopsTimeResumeContinuesSettingsOpenAndExitGoesToTheMainMenu()
	{
		Play.Begin("Loading");
		Play.Do("wait 5", "press Pause");
		Assert.Contains("button ResumeButton\n", Play.Screen());
		// Pause sets the time scale to 0, so 60 s of waiting leaves the clock unchanged.
		Assert.Equal(0f, Time.timeScale);
		string clock = Text("GameTimerLabel");
		Play.Do("wait 60");
		Assert.Equal(clock, Text("GameTimerLabel"));

		Play.Do("click SettingsButton");
		Assert.NotNull(Text("VolumeDropdownValue"));
		// Settings replaces the pause menu, and Cancel returns to it before Resume.
		Assert.DoesNotContain("button ResumeButton\n", Play.Screen());
		Play.Do("press Cancel", "click ResumeButton", "wait 60");
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("button ResumeButton\n", Play.Screen());
		Assert.NotEqual(clock, Text("GameTimerLabel"));

		// Exiting from pause leaves the room and puts the time scale back to 1.
		Play.Do("press Pause", "click ExitButton", "wait 2");
		Assert.StartsWith("scene: Main Menu\n", Play.Screen());
		Assert.False(PhotonNetwork.inRoom);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AMissionCountsDownThenTheGameOverSceneShowsTheScoreAndGoesBackToTheMainMenu()
	{
		Play.Begin("Main Menu");
		SteamManager.Initialized = true;
		Play.Do("press Cancel", "click SinglePlayerButton", "click MissionButton", "click StartMissionButton", "wait 1.5");
		Assert.Equal(LanguageManager.Instance.GetTextValue("UI.Menu.Loading.Tooltip.Mission.0"), Text("TooltipText"));

		Play.Do("wait 6");
		Assert.NotNull(Text("TutorialTitle"));
		Play.Do("click TutorialButton", "wait 1");
		// The mission clock counts down from ten minutes, so a second after the tutorial it reads
		// 09:5x.
		Assert.Matches(@"^09:5\d$", Text("GameTimerLabel"));

		// 600 s runs the timer out and sets FINISH. Four seconds later the GameOver scene shows a
		// score of 0 with the finish title, not the dead one.
		Play.Do("wait 600");
		Assert.Equal(GlobalValues.GameState.FINISH, GlobalValues.Instance.gameState);
		Play.Do("wait 4");
		Assert.StartsWith("scene: GameOver\n", Play.Screen());
		Assert.Equal("0", Text("ScoreText"));
		Assert.NotNull(Text("FinishTitle"));
		Assert.Null(Text("DeadTitle"));

		Play.Do("click MainMenuButton", "wait 2");
		Assert.StartsWith("scene: Main Menu\n", Play.Screen());
	}

	[Fact]
	public void AMissionWithMoneyStartsWithTheMissionsMoney()
	{
		Play.Begin("Main Menu");
		SteamManager.Initialized = true;
		// Unlocks up to mission 4, which starts with 500 money instead of the free roaming 1000.
		PlayerPrefs.SetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, 4);
		Play.Do("press Cancel", "click SinglePlayerButton", "click MissionButton", "click StartMissionButton", "wait 8");
		Assert.Equal(4, GlobalValues.Instance.missionIndex);
		Assert.Equal("500", Text("MoneyLabel"));
	}

	[Fact]
	public void FreeRoamingStartsWithTheValuesPickedInItsMenu()
	{
		// Under de-DE the clock shows 24-hour time, so the evening time of day reads 20:0x.
		WithCulture("de-DE", () => {
			Play.Begin("Main Menu");
			SteamManager.Initialized = true;
			Play.Do("press Cancel", "click SinglePlayerButton", "click FreeRoamingButton",
				"select WeatherDropdown 2", "select TimeOfDayDropdown 2", "select StartingMoneyDropdown 3", "select FuelDropdown 1", "select GameModeDropdown 0",
				"click StartFreeRoamingButton", "wait 8");
			Assert.StartsWith("scene: test\n", Play.Screen());
			Play.Do("click TutorialButton", "wait 1");

			// The chosen options give 10000 money, light rain, no fuel use, photo mode, and a car
			// present.
			Assert.Equal("10000", Text("MoneyLabel"));
			Assert.Matches(@"^20:0\d$", Text("GameTimerLabel"));
			Assert.Equal(GlobalValues.WEATHER_LIGHT_RAIN, GameController.Instance.unistorm.weatherForecaster);
			Assert.False(GlobalValues.Instance.carFuelEnabled());
			Assert.Equal(GlobalValues.GameMode.PHOTO, GlobalValues.Instance.getGameMode());
			Assert.NotNull(GameController.Instance.getLocalCar());
		});
	}
}
