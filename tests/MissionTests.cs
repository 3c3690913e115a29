/*
 * Checks the single-player missions from the menu's mission list, through a played mission, to the
 * GameOver screen and the unlock it writes. The PlayerPrefs value AVAILABLE_MISSION_INDEX holds
 * the 0-based index of the latest playable mission. OpenMissionsMenu sets it before walking to the
 * list. GameOverAfter fills GlobalValues by hand and loads GameOver directly, so the win and
 * unlock rules can be checked without playing a level. Text reads one named line from the screen
 * dump.
 */
using System.Text.RegularExpressions;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionTests
{
	/// <summary>
	/// Returns the value after "text name: " on the first matching line of the screen dump, or null
	/// when no such line is shown. Multiline makes ^ and $ match at each line, and (.*) stops at
	/// the newline, so the value never includes it. The name goes into the pattern unescaped.
	/// </summary>
	static string Text(string name)
	{
		Match line = Regex.Match(Play.Screen(), "^text " + name + ": (.*)$", RegexOptions.Multiline);
		return line.Success ? line.Groups[1].Value : null;
	}

	static string Localized(string key)
	{
		return LanguageManager.Instance.GetTextValue(key);
	}

	/// <summary>The main menu's missions menu, behind the Steam check, with missions up to unlocked open.</summary>
	static void OpenMissionsMenu(int unlocked, bool keepData = false)
	{
		Play.Begin("Main Menu", keepData);
		SteamManager.Initialized = true;
		// Set after Play.Begin and before the list opens, which reads it. A value of 1 opens the
		// first two missions, shown as MissionButton1 and MissionButton2.
		PlayerPrefs.SetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, unlocked);
		Play.Do("press Cancel", "click SinglePlayerButton", "click MissionButton", "wait 0.1");
	}

	[Fact]
	public void TheMissionsMenuListsTheMissionsRefusesLockedOnesAndShowsTheSelectedOnesTextsAndLeaderboard()
	{
		OpenMissionsMenu(1);
		GlobalValues.Instance.neutralTeamScore = 300;
		// The list numbers its entries from 1, so the seventh entry's index label reads 7 even
		// though that mission is locked.
		Assert.Equal("7", Text("MissionIndex7"));
		Assert.Contains("button MissionButton2\n", Play.Screen());
		// A locked mission is not listed as a button, but its entry is still shown with its lock
		// icon active.
		Assert.DoesNotContain("button MissionButton3", Play.Screen());
		Assert.False(GameObject.Find("MissionButton2").transform.Find("Lock2").gameObject.activeSelf);
		Assert.True(GameObject.Find("MissionButton3").transform.Find("Lock3").gameObject.activeSelf);
		// With missions up to index 1 open, the list starts on the latest of them, Mission 02.
		Assert.Equal("Mission 02", Text("MissionTitle"));
		// Browsing sends no score (here the one left from a last game): the mission's board stays empty.
		Play.Do("click MissionButton2", "wait 0.1");
		Assert.Equal(Localized("UI.Menu.Leaderboard.Empty"), Text("LeaderboardStatus"));
		Assert.Null(Text("Global1Score"));

		// Clicking the locked third mission leaves the first one selected, so its texts are what
		// the panel shows.
		Play.Do("click MissionButton1", "click MissionButton3", "wait 0.1");
		Assert.Equal("Mission 01", Text("MissionTitle"));
		Assert.Equal(Localized("UI.Menu.Mission.Description.0"), Text("MissionDescription"));
		Assert.Equal("Time: 10 min | Reach a score of 100 | Take a photo worth 50 points", Text("MissionObjectives"));
		Assert.Equal("Car: No", Text("MissionCarAvailable"));
	}

	[Fact]
	public void AWonMissionShowsItsTutorialOnceEndsWithTheLastExposureAwardsXPUnlocksTheNextAndRanksTheScore()
	{
		Play.Begin("Main Menu");
		SteamManager.Initialized = true;
		// Signed in first (the online menu's first try), so that the mission's XP counts.
		Play.Do("press Cancel", "click NetworkButton", "click ErrorDialogButton", "wait 0.5", "click SinglePlayerButton", "click MissionButton", "click StartMissionButton", "wait 8");
		// Eight seconds load the level. The first mission shows the photo tutorial and holds time
		// at scale 0 until the tutorial is closed.
		Assert.Equal(Localized("UI.Ingame.Tutorial.Photo.Title"), Text("TutorialTitle"));
		Assert.Equal(0f, Time.timeScale);
		Play.Do("click TutorialButton", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Text("TutorialTitle"));
		Assert.Equal("Reach a score of 100", Text("IngamePrimaryObjective"));
		// The mission's tornado, in sight ahead of the player.
		Tornado tornado = Assert.Single(GameController.Instance.getTornados());
		Assert.InRange(tornado.transform.position.z - GameController.Instance.getLocalPlayer().transform.position.z, 350f, 450f);

		// The crew has 120 points and one exposure left; the mission has no probes, so the last photo ends it.
		ScoreExtensions.AddScore(PhotonNetwork.player, 120, GameController.ScoreEvent.PHOTO);
		GameController.Instance.snapshotScript.exposuresRemaining = 1;
		Play.Do("press ToggleCamera", "wait 1");
		// The camera toggle keeps the level scene. Snap then uses the last exposure, and the
		// GameOver scene follows within five seconds.
		Assert.StartsWith("scene: test\n", Play.Screen());
		Play.Do("press Snap", "wait 5");
		Assert.StartsWith("scene: GameOver\n", Play.Screen());
		Assert.Equal("120", Text("ScoreText"));
		Assert.NotNull(Text("MissionWonTitle"));
		Assert.NotNull(Text("NewMissionText"));
		// A score of 120 beats the objective of 100, and because index 0 was the latest open
		// mission, the index moves to 1.
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX));
		Assert.Equal("1", Text("Global1Rank"));
		Assert.Equal("120", Text("Global1Score"));

		Play.Do("click MainMenuButton", "wait 2");
		// Returning to the main menu lands on the mission list with Mission 02 now selected, not
		// on the settings panel.
		Assert.Equal("Mission 02", Text("MissionTitle"));
		Assert.Null(Text("SettingsTitle"));
		Play.Do("click MissionButton1", "wait 0.1");
		Assert.Equal("120", Text("Global1Score"));
		// A won mission's XP: the score times the title's multiplier (1.5), doubled.
		Play.Do("press Cancel", "wait 1");
		Assert.Equal("+ 360 pts", Text("PlayerXPText"));

		// A second run of the first mission skips the tutorial, so time runs at scale 1 straight
		// away.
		Play.Do("click SinglePlayerButton", "click MissionButton", "click MissionButton1", "click StartMissionButton", "wait 8");
		Assert.StartsWith("scene: test\n", Play.Screen());
		Assert.Null(Text("TutorialTitle"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ASecondaryObjectiveIsReachedAtOrAboveAPositiveTargetAndAtOrBelowANegativeOne()
	{
		OpenMissionsMenu(1);
		Play.Do("click MissionButton1", "click StartMissionButton", "wait 8");
		MissionValues photoMission = GlobalValues.Instance.getMissionValues();
		// The photo mission's secondary target is 50. A value of 49 misses it, an update for
		// another objective (REFUEL) leaves it unmet, and 50 meets it.
		GameController.Instance.updateMissionObjective(MissionValues.MissionObjective.SINGLE_PHOTO_SCORE, 49);
		Assert.False(photoMission.secondaryObjectiveSuccess);
		GameController.Instance.updateMissionObjective(MissionValues.MissionObjective.REFUEL, 1);
		Assert.False(photoMission.secondaryObjectiveSuccess);
		GameController.Instance.updateMissionObjective(MissionValues.MissionObjective.SINGLE_PHOTO_SCORE, 50);
		Assert.True(photoMission.secondaryObjectiveSuccess);

		// Keeping the saved data restarts with the same unlocks, so the list again opens on
		// Mission 02, whose secondary target is stored as -100.
		OpenMissionsMenu(1, true);
		Play.Do("click StartMissionButton", "wait 8");
		MissionValues distanceMission = GlobalValues.Instance.getMissionValues();
		// A negative target means the value must be at or below its magnitude: 101 misses, 100
		// meets it.
		Assert.Equal(-100, distanceMission.secondaryObjectiveValue);
		GameController.Instance.updateMissionObjective(MissionValues.MissionObjective.TORNADO_DISTANCE, 101);
		Assert.False(distanceMission.secondaryObjectiveSuccess);
		GameController.Instance.updateMissionObjective(MissionValues.MissionObjective.TORNADO_DISTANCE, 100);
		Assert.True(distanceMission.secondaryObjectiveSuccess);
	}

	/// <summary>The GameOver scene after mission (0-based) ended with score, with missions up to unlocked open.</summary>
	static void GameOverAfter(int mission, int score, int unlocked, bool isDead = false)
	{
		Play.Begin("Main Menu");
		PlayerPrefs.SetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, unlocked);
		GlobalValues.Instance.gameType = GlobalValues.GameType.SINGLEPLAYER_MISSION;
		GlobalValues.Instance.missionIndex = mission;
		GlobalValues.Instance.neutralTeamScore = score;
		// DEAD loses even when the score reaches the objective, as the second call below shows.
		GlobalValues.Instance.gameState = isDead ? GlobalValues.GameState.DEAD : GlobalValues.GameState.FINISH;
		// Loading GameOver straight from the menu skips the level, so only the values set above
		// decide the result.
		SceneManager.LoadScene("GameOver");
		Play.Do("wait 0.1");
	}

	[Fact]
	public void AMissionIsWonAtItsObjectiveScoreAliveAndOnlyAWinOfTheLatestMissionUnlocksTheNext()
	{
		// Mission index 2 needs a score of 300, so 299 loses and unlocks nothing.
		GameOverAfter(2, 299, 2);
		Assert.NotNull(Text("MissionLostTitle"));
		Assert.Null(Text("NewMissionText"));
		Assert.Equal(2, PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX));

		// With the same 300 points, a dead player still loses and the index stays at 2.
		GameOverAfter(2, 300, 2, true);
		Assert.NotNull(Text("MissionLostTitle"));
		Assert.Equal(2, PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX));

		// At 300 points and alive the mission is won, and because 2 is the latest open index, the
		// index moves to 3.
		GameOverAfter(2, 300, 2);
		Assert.NotNull(Text("MissionWonTitle"));
		Assert.NotNull(Text("NewMissionText"));
		Assert.Equal(3, PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX));

		// Winning an older mission (index 0 with 4 open) shows no new-mission line and leaves the
		// index unchanged.
		GameOverAfter(0, 1000, 4);
		Assert.NotNull(Text("MissionWonTitle"));
		Assert.Null(Text("NewMissionText"));
		Assert.Equal(4, PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX));

		// At index 6 with 6 open, no new-mission line appears and the index stays at 6.
		GameOverAfter(6, 1000, 6);
		Assert.Null(Text("NewMissionText"));
		Assert.Equal(6, PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX));
	}
}
