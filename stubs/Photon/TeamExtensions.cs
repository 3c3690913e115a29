// Stand-in for PUN's TeamExtensions, with this project's additions (game index, avatar view id, team reset): values kept in the player's custom properties.
using ExitGames.Client.Photon;

public static class TeamExtensions
{
	public const string GameIndexPlayerProp = "gameIndex";
	public const string ViewIdPlayerProp = "viewId";

	public static PunTeams.Team GetTeam(this PhotonPlayer player)
	{
		object team = player.CustomProperties[PunTeams.TeamPlayerProp];
		return team is byte ? (PunTeams.Team)(byte)team : PunTeams.Team.none;
	}

	public static void SetTeam(this PhotonPlayer player, PunTeams.Team team)
	{
		// This stub writes the property even when the team is unchanged, so a properties-changed
		// message still goes out, where PUN's SetTeam skips an unchanged team.
		player.SetCustomProperties(new Hashtable { { PunTeams.TeamPlayerProp, (byte)team } });
	}

	public static void resetTeam(this PhotonPlayer player)
	{
		SetTeam(player, PunTeams.Team.none);
	}

	public static int GetGameIndex(this PhotonPlayer player)
	{
		object index = player.CustomProperties[GameIndexPlayerProp];
		return index is int ? (int)index : 0;
	}

	public static void SetGameIndex(this PhotonPlayer player, int gameIndex)
	{
		player.SetCustomProperties(new Hashtable { { GameIndexPlayerProp, gameIndex } });
	}

	public static int GetViewId(this PhotonPlayer player)
	{
		object viewId = player.CustomProperties[ViewIdPlayerProp];
		return viewId is int ? (int)viewId : 0;
	}

	public static void SetViewId(this PhotonPlayer player, int viewId)
	{
		player.SetCustomProperties(new Hashtable { { ViewIdPlayerProp, viewId } });
	}
}
