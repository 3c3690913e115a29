// The "GameOver" scene: a camera and a canvas with GameOverUIMenu, its two titles (time over or dead), the crew's
// score or the two team scores, after a mission its results (won or not, the objectives with their checks, the next
// mission unlocked) and its leaderboard, and the button back to the main menu.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the "GameOver" scene; each field of GameOverUIMenu that the menu reads is wired
		/// here, so a new field must also be set in this method.
		/// </summary>
		[Scene("GameOver")]
		static void GameOver()
		{
			// Tagged MainCamera so that Unity's Camera.main finds it; the AudioListener gives the
			// scene its listener.
			GameObject camera = Make.Go("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioListener>();

			Transform canvas = Make.Go("Canvas", null, true, true).transform;
			canvas.gameObject.AddComponent<Canvas>();
			// The menu sits on the canvas itself and is handed both title objects, so which one
			// shows is left to the menu.
			GameOverUIMenu menu = canvas.gameObject.AddComponent<GameOverUIMenu>();
			menu.finishTitle = Label(canvas, "FinishTitle", localizedKey: "UI.Menu.GameOver.Finish").gameObject;
			menu.deadTitle = Label(canvas, "DeadTitle", localizedKey: "UI.Menu.GameOver.Dead").gameObject;

			// The neutral score and the team scores get separate parents, each holding its labels
			// and the Text objects that the menu fills.
			menu.neutralScoreObject = Make.Go("Score", canvas, true, true);
			Label(menu.neutralScoreObject.transform, "ScoreLabel", localizedKey: "UI.Menu.GameOver.Score");
			menu.neutralScoreText = Make.Text(menu.neutralScoreObject.transform, "ScoreText");

			menu.teamScoresObject = Make.Go("TeamScores", canvas, true, true);
			Label(menu.teamScoresObject.transform, "RedScoreLabel", localizedKey: "UI.Menu.GameOver.RedTeam");
			menu.redScoreText = Make.Text(menu.teamScoresObject.transform, "RedScoreText");
			Label(menu.teamScoresObject.transform, "BlueScoreLabel", localizedKey: "UI.Menu.GameOver.BlueTeam");
			menu.blueScoreText = Make.Text(menu.teamScoresObject.transform, "BlueScoreText");

			// Every mission result is created under this one object, so all of it goes with
			// missionObject.
			menu.missionObject = Make.Go("MissionResults", canvas, true, true);
			Transform mission = menu.missionObject.transform;
			menu.missionWonTitle = Label(mission, "MissionWonTitle", localizedKey: "UI.Menu.GameOver.MissionWon").gameObject;
			menu.missionLostTitle = Label(mission, "MissionLostTitle", localizedKey: "UI.Menu.GameOver.MissionLost").gameObject;
			menu.primaryObjectiveText = Make.Text(mission, "PrimaryObjectiveText");
			menu.primaryObjectiveCheck = Make.Image(mission, "PrimaryObjectiveCheck");
			menu.secondaryObjectiveText = Make.Text(mission, "SecondaryObjectiveText");
			menu.secondaryObjectiveCheck = Make.Image(mission, "SecondaryObjectiveCheck");
			// Blank sprites stand for the on and off check states of the objective images.
			menu.checkOnSprite = Make.Blank<Sprite>("CheckOn");
			menu.checkOffSprite = Make.Blank<Sprite>("CheckOff");
			menu.newMissionObject = Label(mission, "NewMissionText", localizedKey: "UI.Menu.GameOver.NewMission").gameObject;
			// The leaderboard component lives on the mission results object, and LeaderboardPanel
			// builds its view under the same parent.
			menu.leaderboard = menu.missionObject.AddComponent<LeaderboardMission>();
			LeaderboardPanel(mission, menu.leaderboard);

			// The main menu button is also stored as the menu's selectedObject.
			menu.selectedObject = LabeledButton(canvas, "MainMenuButton", "UI.Menu.GameOver.MainMenu", menu.showMainMenu);

			// Unity UI buttons receive clicks only through an EventSystem in the scene.
			Make.Go("EventSystem").AddComponent<EventSystem>();
		}
	}
}
