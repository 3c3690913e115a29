using System;
using System.Text.RegularExpressions;
using SmartLocalization;
using Xunit;

public class OnlineTests
{
	static string Text(string name)
	{
		Match line = Regex.Match(Play.Screen(), "^text " + name + ": (.*)$", RegexOptions.Multiline);
		return line.Success ? line.Groups[1].Value : null;
	}

	static string Localized(string key)
	{
		return LanguageManager.Instance.GetTextValue(key);
	}

	/// <summary>The main menu with Steam: the first try of the online menu signs in, the second opens it.</summary>
	static void SignIn()
	{
		Play.Begin("Main Menu");
		SteamManager.Initialized = true;
		Play.Do("press Cancel", "click NetworkButton");
		Assert.Equal(Localized("UI.Menu.Network.OnlineNotConnected"), Text("ErrorText"));
		Play.Do("click ErrorDialogButton", "wait 0.5");
	}

	[Fact]
	public void SigningInShowsNameLevelAndXPAndAnXPGainAnimatesToANewLevelWithItsRewards()
	{
		SignIn();
		Assert.Equal(Environment.UserName, Text("PlayerNameText"));
		Assert.Equal("1", Text("PlayerLevelText"));
		Assert.Equal("0 / 1000", Text("PlayerXPText"));
		Assert.StartsWith("Welcome to the storm season! | ", Text("PlayfabInfoText"));

		OnlineLevel.addOnlineVersusXP(1000, true);
		Play.Do("wait 1");
		Assert.Equal("+ 1500 pts", Text("PlayerXPText"));
		Assert.Null(Text("RewardText"));
		Play.Do("wait 3");
		Assert.Equal("2", Text("PlayerLevelText"));
		Assert.Equal("500 / 3000", Text("PlayerXPText"));
		Assert.Equal(string.Format(Localized("UI.Menu.Properties.TwoRewards"), Localized("UI.Menu.Properties.Reward.MaleCloth"), Localized("UI.Menu.Properties.Reward.FemaleCloth")), Text("RewardText"));
		Play.Do("wait 5");
		Assert.Null(Text("RewardText"));
	}

	[Fact]
	public void OnlineFreeRoamingCreatesAPrivateRoomByNameAndPasswordAndJoinsAPublicOne()
	{
		SignIn();
		Play.Do("click NetworkButton", "click OnlineFreeRoamingButton", "click CreatePrivateGameButton", "wait 0.1");
		Assert.Equal(Localized("UI.Menu.Network.CreateButton"), Text("ConnectButtonText"));
		Play.Do("type RoomNameInputField storm", "type RoomPasswordInputField secret", "click ConnectButton", "wait 8");
		Assert.StartsWith("scene: test\n", Play.Screen());
		Assert.Equal("ONLINE_FREE_ROAMING_1.0_storm_secret", PhotonNetwork.room.Name);
		Assert.False(PhotonNetwork.room.IsVisible);
		Assert.Equal(8, PhotonNetwork.room.MaxPlayers);
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.NotNull(GameController.Instance.getLocalPlayer());
	}

	[Fact]
	public void VersusWaitsForThePlayersBalancesTheTeamsStartsAndHasChatQuickChatAndTheScoreTab()
	{
		SignIn();
		// The genuineness check answers "not genuine" here, which keeps public games shut: the test lets this build in.
		GlobalValues.Instance.moddedGame = false;
		Play.Do("click NetworkButton", "click OnlineVersusButton", "click PublicOnlineGameButton", "wait 0.1", "click Photo2Button", "wait 8");
		Assert.StartsWith("scene: test\n", Play.Screen());
		Assert.Matches("^ONLINE_VERSUS_PHOTO_1\\.0_.+_" + Environment.UserName + "$", PhotonNetwork.room.Name);
		Assert.Equal(string.Format(Localized("UI.Ingame.WaitForPlayers"), 1, 2), Text("LoadingUIText"));

		PhotonPlayer remote = PhotonNetwork.AddRemotePlayer("Chaser");
		PhotonView view = GameController.Instance.photonView;
		view.RpcFrom(remote, "notifyReady", PhotonTargets.MasterClient);
		Play.Do("wait 0.1");
		Assert.Contains("chooseTeamRPC", remote.ReceivedRpcs);
		PunTeams.Team team = PhotonNetwork.player.GetTeam();
		Assert.NotEqual(PunTeams.Team.none, team);
		remote.SetGameIndex(2);
		remote.SetTeam(team == PunTeams.Team.red ? PunTeams.Team.blue : PunTeams.Team.red);
		view.RpcFrom(remote, "notifyTeamChosen", PhotonTargets.MasterClient);
		Play.Do("wait 3");
		Assert.Contains("startGame", remote.ReceivedRpcs);
		Assert.NotNull(GameController.Instance.getLocalPlayer());

		Play.Do("press ToggleAllChat", "type ChatInputField hello all", "press SubmitChat");
		Assert.Contains("text ChatUserName: " + Localized("UI.Ingame.Chat.You") + " " + Environment.UserName + "\ntext ChatMessage: hello all\n", Play.Screen());
		Assert.Contains("receiveChat", remote.ReceivedRpcs);
		view.RpcFrom(remote, "receiveChat", PhotonTargets.All, remote, "their team only", false);
		view.RpcFrom(remote, "receiveChat", PhotonTargets.All, remote, "good luck", true);
		Assert.DoesNotContain("their team only", Play.Screen());
		Assert.Contains("text ChatUserName: Chaser\ntext ChatMessage: good luck\n", Play.Screen());

		Play.Do("press QuickChat3");
		Assert.Equal(Localized("UI.Ingame.QuickChat.3.Title"), Text("QuickChatTitle"));
		Play.Do("press QuickChat1");
		Assert.Contains("text ChatMessage: " + Localized("UI.Ingame.QuickChat.3.1") + "\n", Play.Screen());

		remote.SetPing(80);
		Play.Do("hold ShowScores", "wait 3");
		string mine = team == PunTeams.Team.blue ? "BlueTab" : "RedTab";
		string theirs = team == PunTeams.Team.blue ? "RedTab" : "BlueTab";
		Assert.Equal(Localized("UI.Ingame.Chat.You") + " " + Environment.UserName, Text(mine + "UserName"));
		Assert.Equal("17", Text(mine + "Ping"));
		Assert.Equal("Chaser", Text(theirs + "UserName"));
		Assert.Equal("80", Text(theirs + "Ping"));
		Play.Do("release ShowScores", "wait 0.1");
		Assert.Null(Text(mine + "UserName"));
	}
}
