// The missions menu of the "Main Menu" scene: one button per mission (number and lock), the selected mission's texts
// and background, the start button, and the mission's leaderboard (browsing uploads nothing). The leaderboard panel
// (status, top ten rows, the rows around the player) is also the GameOver scene's.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static GameObject MissionsMenu(Transform parent, MainUIMenu menu)
		{
			GameObject missionsObject = Make.Go("MissionsMenu", parent, false, true);
			Transform t = missionsObject.transform;
			// The leaderboard comes first on the object, so that its OnEnable has run when the menu's OnEnable asks it
			// for the selected mission's board.
			LeaderboardMission leaderboard = missionsObject.AddComponent<LeaderboardMission>();
			leaderboard.uploadScore = false;
			MissionsMenu missions = missionsObject.AddComponent<MissionsMenu>();
			missions.mainUIMenu = menu;
			missions.leaderboard = leaderboard;

			Transform buttons = Make.Go("MissionsButtons", t, true, true).transform;
			// One button per mission of the GlobalValues prefab.
			int count = Resources.Load<GameObject>("GlobalValues").GetComponent<GlobalValues>().missionsValues.Length;
			missions.missionsButtons = new MissionsButton[count];
			for (int i = 0; i < count; i++)
			{
				int index = i;
				Button button = Make.Button(buttons, "MissionButton" + (i + 1), () => missions.selectMission(index));
				button.gameObject.AddComponent<Image>();
				MissionsButton missionButton = button.gameObject.AddComponent<MissionsButton>();
				missionButton.MissionIndex = Make.Text(button.transform, "MissionIndex" + (i + 1));
				missionButton.lockImage = Make.Image(button.transform, "Lock" + (i + 1));
				missions.missionsButtons[i] = missionButton;
			}
			missions.selectedObject = count > 0 ? missions.missionsButtons[0].gameObject : null;

			missions.missionBackground = Make.Image(t, "MissionBackground");
			missions.missionTitle = Make.Text(t, "MissionTitle");
			missions.missionDescription = Make.Text(t, "MissionDescription");
			missions.missionObjectives = Make.Text(t, "MissionObjectives");
			missions.missionTimeOfDay = Make.Text(t, "MissionTimeOfDay");
			missions.missionWeather = Make.Text(t, "MissionWeather");
			missions.missionCarAvailable = Make.Text(t, "MissionCarAvailable");
			missions.missionCarPods = Make.Text(t, "MissionCarPods");
			missions.missionCarDamages = Make.Text(t, "MissionCarDamages");
			missions.missionCarFuel = Make.Text(t, "MissionCarFuel");
			LabeledButton(t, "StartMissionButton", "UI.Menu.Start", missions.startGame);

			LeaderboardPanel(t, leaderboard);
			return missionsObject;
		}

		/// <summary>The texts and rows of a mission leaderboard, under a "Leaderboard" object.</summary>
		static void LeaderboardPanel(Transform parent, LeaderboardMission leaderboard)
		{
			Transform board = Make.Go("Leaderboard", parent, true, true).transform;
			Label(board, "LeaderboardTitle", localizedKey: "UI.Menu.Leaderboard");
			leaderboard.loading = Label(board, "LeaderboardLoading", localizedKey: "UI.Menu.Loading").gameObject;
			leaderboard.statusText = Make.Text(board, "LeaderboardStatus");
			leaderboard.leaderboardRoot = Make.Go("LeaderboardRows", board, false, true);
			Transform rows = leaderboard.leaderboardRoot.transform;
			leaderboard.topBottom = Make.Go("GlobalRows", rows, true, true);
			leaderboard.topUser = Make.Go("UserRows", rows, true, true);
			Transform global = leaderboard.topBottom.transform;
			leaderboard.global1RanksTexts = RankTexts(global, "Global1");
			leaderboard.global2RanksTexts = RankTexts(global, "Global2");
			leaderboard.global3RanksTexts = RankTexts(global, "Global3");
			leaderboard.global4RanksTexts = RankTexts(global, "Global4");
			leaderboard.global5RanksTexts = RankTexts(global, "Global5");
			leaderboard.global6RanksTexts = RankTexts(global, "Global6");
			leaderboard.global7RanksTexts = RankTexts(global, "Global7");
			leaderboard.global8RanksTexts = RankTexts(global, "Global8");
			leaderboard.global9RanksTexts = RankTexts(global, "Global9");
			leaderboard.global10RanksTexts = RankTexts(global, "Global10");
			leaderboard.user1RanksTexts = RankTexts(leaderboard.topUser.transform, "User1");
			leaderboard.user2RanksTexts = RankTexts(leaderboard.topUser.transform, "User2");
			leaderboard.user3RanksTexts = RankTexts(leaderboard.topUser.transform, "User3");
		}

		/// <summary>A leaderboard row: rank, name and score.</summary>
		static Text[] RankTexts(Transform parent, string name)
		{
			Transform row = Make.Go(name, parent, true, true).transform;
			return new[] { Make.Text(row, name + "Rank"), Make.Text(row, name + "Name"), Make.Text(row, name + "Score") };
		}
	}
}
