/*
 * Checks the score feed and the mission panel through the menus and the printed screen. A placed
 * tornado is photographed in a tutorial mission, scores are added straight to the player to test
 * deaths in single player and versus, and the feed and tab windows are given a null full list.
 * Check reads which sprite an objective's check image shows.
 */
using System.Linq;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class ScoreTests
{
	static string Check(string name)
	{
		// Single fails the test when no image, or more than one, carries the name; the sprite's
		// name, such as CheckOn or CheckOff, gives the state.
		return Object.FindObjectsOfType<UnityEngine.UI.Image>().Single(i => i.name == name).sprite.name;
	}

	[Fact]
	public void TheFeedShowsEachPhotoScoreAndTheMissionPanelShowsTheScoreAndTheObjectivesWithTheirChecks()
	{
		Play.Begin("Main Menu");
		// Set after Begin, which clears it, and before the menus are driven.
		SteamManager.Initialized = true;
		Play.Do("press Cancel", "click SinglePlayerButton", "click MissionButton", "click StartMissionButton", "wait 8", "click TutorialButton", "wait 1");
		Assert.Equal("Reach a score of 100", PhotoTests.Text("IngamePrimaryObjective"));
		Assert.Equal("Take a photo worth 50 points", PhotoTests.Text("IngameSecondaryObjective"));
		Assert.Equal("0", PhotoTests.Text("NeutralScoreLabel"));
		Assert.Equal("CheckOff", Check("IngameSecondaryObjectiveCheck"));

		PhotoTests.KeepTornadoesUnformed();
		Snapshot snapshot = GameController.Instance.snapshotScript;
		// The same EF2 at 400 that scores 54 in the photo tests.
		PhotoTests.PlaceTornado(snapshot, 400f, 0f, Tornado.TornadoCategory.EF2);
		Play.Do("press ToggleCamera", "press Snap");
		string you = LanguageManager.Instance.GetTextValue("UI.Ingame.Chat.You") + " " + PhotonNetwork.player.NickName;
		Assert.Equal(new[] { you }, PhotoTests.Texts("ScoreEventUserName"));
		Assert.Equal(new[] { "+54" }, PhotoTests.Texts("ScoreEventScore"));
		Play.Do("wait 2");
		Assert.Equal("54", PhotoTests.Text("NeutralScoreLabel"));
		// A score of 54 meets the 50-point photo objective but not the 100 total.
		Assert.Equal("CheckOn", Check("IngameSecondaryObjectiveCheck"));
		Assert.Equal("CheckOff", Check("IngamePrimaryObjectiveCheck"));

		Play.Do("wait 5");
		Assert.Empty(PhotoTests.Texts("ScoreEventScore"));
		for (int i = 0; i < 6; i++)
			Play.Do("press Snap");
		// All six snaps score, as the total of seven photos below shows, yet the feed lists only
		// five entries at once.
		Assert.Equal(5, PhotoTests.Texts("ScoreEventScore").Length);
		Play.Do("wait 2");
		// One photo before and six now: 54 times 7 is 378, past the primary objective's 100.
		Assert.Equal((54 * 7).ToString(), PhotoTests.Text("NeutralScoreLabel"));
		Assert.Equal("CheckOn", Check("IngamePrimaryObjectiveCheck"));
	}

	[Fact]
	public void ADeathResetsTheScoresInSinglePlayerHalvesThemInVersusAndTheFeedShowsTheLossAndTeamsGetTheirPanels()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		PhotonPlayer player = PhotonNetwork.player;
		player.AddScore(30, GameController.ScoreEvent.PHOTO);
		player.AddScore(7, GameController.ScoreEvent.POD);
		Assert.Equal(37, player.GetScore());
		// In single player a death wipes the whole score, so the feed shows -37 and the photo and
		// pod scores drop to 0 too.
		player.AddScore(1, GameController.ScoreEvent.DEATH);
		Assert.Equal(new[] { "+30", "+7", "-37" }, PhotoTests.Texts("ScoreEventScore"));
		Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { player.GetScore(), player.GetPhotoScore(), player.GetPodScore(), player.GetDeathCount() });

		GlobalValues.Instance.gameType = GlobalValues.GameType.ONLINE_VERSUS;
		player.AddScore(7, GameController.ScoreEvent.PHOTO);
		// In versus a death takes away half, rounded up: from 7 it removes 4 and leaves 3, while
		// the photo score stays 7.
		player.AddScore(1, GameController.ScoreEvent.DEATH);
		Assert.Equal(new[] { 3, 7, 2 }, new[] { player.GetScore(), player.GetPhotoScore(), player.GetDeathCount() });
		Assert.Equal("-4", PhotoTests.Texts("ScoreEventScore").Last());

		player.SetTeam(PunTeams.Team.red);
		// After two seconds the team labels show red's 3 and blue's 0.
		Play.Do("wait 2");
		Assert.Equal("3", PhotoTests.Text("RedScoreLabel"));
		Assert.Equal("0", PhotoTests.Text("BlueScoreLabel"));
	}

	[Fact]
	public void ANullFullListEmptiesTheScoreFeedWhichGoesOnShowingNewEventsAndTheTabsWithoutAnError()
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		PhotonNetwork.player.AddScore(30, GameController.ScoreEvent.PHOTO);
		UIWidgetsSamples.ScoreEventWindow feed = GameController.Instance.GetComponent<UIWidgetsSamples.ScoreEventWindow>();
		// Nulling the full list empties the feed, yet a later event still shows up on its own.
		feed.FullDataSource = null;
		Assert.Empty(PhotoTests.Texts("ScoreEventScore"));
		PhotonNetwork.player.AddScore(7, GameController.ScoreEvent.PHOTO);
		Assert.Equal(new[] { "+7" }, PhotoTests.Texts("ScoreEventScore"));

		GameController.Instance.neutralOnlineTeamScoreTabWindow.FullDataSource = null;
		// These pass as long as setting null throws nothing.
		new GameObject("ScoreEventView").AddComponent<UIWidgetsSamples.ScoreEventView>().FullDataSource = null;
	}
}
