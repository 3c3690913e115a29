// The online parts of the game level: the player's XP panel (OnlineAuthentication in game), the spawners of online versus (a player and a car spawner for each place of
// the red and the blue team), the places of online free roaming beyond the first, and the rows of the three online
// score tabs (PlayerScoreTabWindow: total, name, photo, pod, deaths and ping on a background coloured by the
// player's connection state).
using UIWidgets;
using UIWidgetsSamples;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		const int VersusTeamPlaces = 4;
		const int OnlineFreeRoamingPlaceCount = 10;

		static GameObject OnlineVersusSpawners()
		{
			GameObject root = Make.Go("SpawnersOnlineVersus", null, false);
			foreach (PunTeams.Team team in new[] { PunTeams.Team.red, PunTeams.Team.blue })
			{
				float side = team == PunTeams.Team.red ? 1f : -1f;
				for (int i = 1; i <= VersusTeamPlaces; i++)
				{
					Vector3 place = new Vector3(300f * side, 0f, 10f * i);
					PlayerSpawnerAt(root.transform, "PlayerSpawner" + team + i, i, place);
					CarSpawnerAt(root.transform, "CarSpawner" + team + i, i, place + new Vector3(6f * side, 0f, 0f), false);
				}
			}
			foreach (PlayerSpawner spawner in root.GetComponentsInChildren<PlayerSpawner>(true))
				spawner.team = spawner.name.Contains("red") ? PunTeams.Team.red : PunTeams.Team.blue;
			foreach (CarSpawner spawner in root.GetComponentsInChildren<CarSpawner>(true))
				spawner.team = spawner.name.Contains("red") ? PunTeams.Team.red : PunTeams.Team.blue;
			return root;
		}

		/// <summary>The places of the players after the first, beside the free roaming start.</summary>
		static void OnlineFreeRoamingPlaces(GameObject root)
		{
			for (int i = 2; i <= OnlineFreeRoamingPlaceCount; i++)
			{
				PlayerSpawnerAt(root.transform, "PlayerSpawner" + i, i, new Vector3(0f, 0f, -8f * i));
				CarSpawnerAt(root.transform, "CarSpawner" + i, i, new Vector3(6f, 0f, -8f * i), false);
			}
		}

		/// <summary>The online score tabs and the player's XP panel, shown in the game while XP is gained.</summary>
		static void OnlineParts(Transform canvas, GameController controller)
		{
			PlayerProperties(canvas).GetComponent<OnlineAuthentication>().isIngame = true;

			controller.blueTeamScoreTabWindow = ScoreTabWindow(controller.blueTeamScoreTabUIView, "BlueTab");
			controller.redTeamScoreTabWindow = ScoreTabWindow(controller.redTeamScoreTabUIView, "RedTab");
			controller.neutralOnlineTeamScoreTabWindow = ScoreTabWindow(controller.neutralOnlineTeamScoreTabUIView, "NeutralOnlineTab");
		}

		static PlayerScoreTabWindow ScoreTabWindow(GameObject tab, string name)
		{
			PlayerScoreTabWindow window = tab.AddComponent<PlayerScoreTabWindow>();
			PlayerScoreTabLineComponent row = Make.Child<PlayerScoreTabLineComponent>(tab.transform, name + "Row");
			row.gameObject.AddComponent<ImageAdvanced>();
			row.normalBackgroundColor = new Color(1f, 1f, 1f, 0.2f);
			row.readyBackgroundColor = new Color(0.3f, 1f, 0.3f, 0.4f);
			row.disconnectedBackgroundColor = new Color(0.3f, 0.3f, 0.3f, 0.4f);
			row.TotalScore = Make.Text(row.transform, name + "TotalScore");
			row.UserName = Make.Text(row.transform, name + "UserName");
			row.PhotoScore = Make.Text(row.transform, name + "PhotoScore");
			row.PodScore = Make.Text(row.transform, name + "PodScore");
			row.DeathCount = Make.Text(row.transform, name + "DeathCount");
			row.Ping = Make.Text(row.transform, name + "Ping");
			window.DefaultItem = row;
			return window;
		}
	}
}
