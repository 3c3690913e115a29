/*
 * Drives the online side of the game: sign-in from the menu, XP and level display, rooms for free
 * roaming and versus, chat, votes, and the errors the menu shows when a connection or room fails.
 * The local client is scripted through Play. Other clients are played through PhotonNetwork calls
 * that add remote players, rooms and avatars, and through PhotonView.RpcFrom, which sends an RPC
 * as a given remote player. Each remote's ReceivedRpcs lists what the local client sent it.
 * SignIn, CreatePrivateFreeRoaming and StartVersus each leave the game in a known state that the
 * later steps build on.
 */
using System;
using System.Text.RegularExpressions;
using SmartLocalization;
using Xunit;

public class OnlineTests
{
	/// <summary>
	/// Same lookup as MissionTests' Text: the value of the first "text name:" line in the dump, or
	/// null when the line is missing.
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

	/// <summary>The main menu with Steam: the first try of the online menu signs in, the second opens it.</summary>
	static void SignIn()
	{
		Play.Begin("Main Menu");
		SteamManager.Initialized = true;
		Play.Do("press Cancel", "click NetworkButton");
		// The first click on the online menu while signed out shows the not-connected notice and
		// starts the sign-in. Half a second after the notice is dismissed, the profile is loaded.
		Assert.Equal(Localized("UI.Menu.Network.OnlineNotConnected"), Text("ErrorText"));
		Play.Do("click ErrorDialogButton", "wait 0.5");
	}

	[Fact]
	public void SigningInShowsNameLevelAndXPAndAnXPGainAnimatesToANewLevelWithItsRewards()
	{
		SignIn();
		// The profile name is the machine's user name.
		Assert.Equal(Environment.UserName, Text("PlayerNameText"));
		Assert.Equal("1", Text("PlayerLevelText"));
		Assert.Equal("0 / 1000", Text("PlayerXPText"));
		Assert.StartsWith("Welcome to the storm season! | ", Text("PlayfabInfoText"));

		// A won versus match scoring 1000 gives 1000 × 1.5 = 1500 XP, shown first as a gain. Level
		// 1 ends at 1000, so after the count-up the player is level 2 with 500 of the 3000 that
		// level needs.
		OnlineLevel.addOnlineVersusXP(1000, true);
		Play.Do("wait 1");
		Assert.Equal("+ 1500 pts", Text("PlayerXPText"));
		// Rewards are shown only once the count-up reaches the new level.
		Assert.Null(Text("RewardText"));
		Play.Do("wait 3");
		Assert.Equal("2", Text("PlayerLevelText"));
		Assert.Equal("500 / 3000", Text("PlayerXPText"));
		Assert.Equal(string.Format(Localized("UI.Menu.Properties.TwoRewards"), Localized("UI.Menu.Properties.Reward.MaleCloth"), Localized("UI.Menu.Properties.Reward.FemaleCloth")), Text("RewardText"));
		Play.Do("wait 5");
		// Five seconds later the reward line is gone again.
		Assert.Null(Text("RewardText"));
	}

	internal static void CreatePrivateFreeRoaming()
	{
		SignIn();
		Play.Do("click NetworkButton", "click OnlineFreeRoamingButton", "click CreatePrivateGameButton", "wait 0.1");
		// The connect button reads Create in create mode and Join in join mode.
		Assert.Equal(Localized("UI.Menu.Network.CreateButton"), Text("ConnectButtonText"));
		// The typed room name and password both become part of the room's name.
		Play.Do("type RoomNameInputField storm", "type RoomPasswordInputField secret", "click ConnectButton", "wait 8");
		Assert.StartsWith("scene: test\n", Play.Screen());
	}

	[Fact]
	public void EachKindOfGameGivesItsXPWithTheTitlesMultiplier()
	{
		SignIn();
		int xp = 0;
		// Each gain runs one XP call, lets 0.2 seconds pass so it is applied, and checks that
		// playerXP rose by exactly the expected amount. Because xp is a running total, a wrong
		// amount in one step also fails every later check.
		Action<Action, int> gain = (add, expected) => {
			add();
			Play.Do("wait 0.2");
			xp += expected;
			Assert.Equal(xp, GlobalValues.Instance.playerXP);
		};
		// XP_MULTIPLIER is 1.5: free roaming gives half of it, a won mission twice it, a won versus match all of it.
		gain(() => OnlineLevel.addFreeRoamingXP(1000), 750);
		gain(() => OnlineLevel.addMissionXP(0, 100, true), 300);
		// A lost mission or a lost versus match gives the bare score, 100, with no multiplier.
		gain(() => OnlineLevel.addMissionXP(0, 100, false), 100);
		gain(() => OnlineLevel.addOnlineVersusXP(100, true), 150);
		gain(() => OnlineLevel.addOnlineVersusXP(100, false), 100);
	}

	[Fact]
	public void OnlineFreeRoamingCreatesAPrivateRoomByNameAndPasswordAndJoinsAPublicOne()
	{
		CreatePrivateFreeRoaming();
		// A private room's name joins kind, version, room name and password with underscores. The
		// room is hidden from the lobby list and holds 8 players.
		Assert.Equal("ONLINE_FREE_ROAMING_1.0_storm_secret", PhotonNetwork.room.Name);
		Assert.False(PhotonNetwork.room.IsVisible);
		Assert.Equal(8, PhotonNetwork.room.MaxPlayers);
		Assert.True(PhotonNetwork.isMasterClient);
		Assert.NotNull(GameController.Instance.getLocalPlayer());

		// Back in the menu, a public game joins the open room of the same kind that another player made.
		PhotonPlayer host = PhotonNetwork.CreateRemoteRoom("ONLINE_FREE_ROAMING_PHOTO_1.0_12:00_Host", new RoomOptions { MaxPlayers = 10 }, "Host", "test");
		// Closing the tutorial, pausing and exiting leaves the room and returns to the menu within
		// 3 seconds.
		Play.Do("click TutorialButton", "press Pause", "click ExitButton", "wait 3");
		// Marks this build as not modded so that public games open.
		GlobalValues.Instance.moddedGame = false;
		Play.Do("click OnlineFreeRoamingButton", "click PublicOnlineGameButton", "wait 0.2");
		// The lobby counts one player in one room, the host's.
		Assert.Equal(string.Format(Localized("UI.Menu.Network.PlayersCount"), 1) + " | " + string.Format(Localized("UI.Menu.Network.RoomsCount"), 1), Text("LobbyStatisticsText"));
		Play.Do("wait 8");
		Assert.StartsWith("scene: test\n", Play.Screen());
		Assert.Equal("ONLINE_FREE_ROAMING_PHOTO_1.0_12:00_Host", PhotonNetwork.room.Name);
		Assert.False(PhotonNetwork.isMasterClient);
		// As a joining client that is not the master, it asks the host for the game values.
		Assert.Contains("retrieveGameValues", host.ReceivedRpcs);
	}

	[Fact]
	public void LeavingAnOnlineRoomReturnsToTheOnlineMenuWithoutTheSettingsPanel()
	{
		CreatePrivateFreeRoaming();
		Play.Do("click TutorialButton", "press Pause", "click ExitButton", "wait 3");
		Assert.StartsWith("scene: Main Menu\n", Play.Screen());
		Assert.Contains("button OnlineFreeRoamingButton\n", Play.Screen());
		Assert.Null(Text("SettingsTitle"));
		// Two Cancel presses go back from the online menu to the main menu, where Settings opens
		// as normal.
		Play.Do("press Cancel", "press Cancel", "click SettingsButton");
		Assert.NotNull(Text("SettingsTitle"));
	}

	[Fact]
	public void AServerThatGoesAwayMidMatchSendsThePlayerBackToTheMainMenuWithTheConnectError()
	{
		CreatePrivateFreeRoaming();
		Play.Do("click TutorialButton", "wait 1");
		// Stopping the server mid-game drops the connection, and within 3 seconds the game is back
		// in the main menu with the connect error.
		PhotonNetwork.serverRunning = false;
		Play.Do("wait 3");
		Assert.StartsWith("scene: Main Menu\n", Play.Screen());
		Assert.Equal(Localized("UI.Menu.Network.Error.Connect"), Text("ErrorText"));
		PhotonNetwork.serverRunning = true;
		Play.Do("click ErrorDialogButton", "wait 1");
		Assert.Null(Text("ErrorText"));
		// The sign-in survives the drop: the network button opens the online menu straight away,
		// with no notice.
		Play.Do("click NetworkButton");
		Assert.Contains("button OnlineFreeRoamingButton\n", Play.Screen());
	}

	/// <summary>A public photo versus for two that the local player creates; a remote player joins, and the teams are balanced.</summary>
	static PhotonPlayer StartVersus()
	{
		SignIn();
		// The genuineness check answers "not genuine" here, which keeps public games shut: the test lets this build in.
		GlobalValues.Instance.moddedGame = false;
		// Photo2Button picks the two-player photo versus. The public room it creates is named by
		// kind, version, at least one more character, then the user name.
		Play.Do("click NetworkButton", "click OnlineVersusButton", "click PublicOnlineGameButton", "wait 0.1", "click Photo2Button", "wait 8");
		Assert.StartsWith("scene: test\n", Play.Screen());
		Assert.Matches("^ONLINE_VERSUS_PHOTO_1\\.0_.+_" + Environment.UserName + "$", PhotonNetwork.room.Name);
		// The waiting line reads 1 of 2 until another player reports ready.
		Assert.Equal(string.Format(Localized("UI.Ingame.WaitForPlayers"), 1, 2), Text("LoadingUIText"));

		PhotonPlayer remote = PhotonNetwork.AddRemotePlayer("Chaser");
		PhotonView view = GameController.Instance.photonView;
		// The remote sends notifyReady to the master, which is the local client here. The master
		// answers with chooseTeamRPC and gives the local player a team.
		view.RpcFrom(remote, "notifyReady", PhotonTargets.MasterClient);
		Play.Do("wait 0.1");
		Assert.Contains("chooseTeamRPC", remote.ReceivedRpcs);
		PunTeams.Team team = PhotonNetwork.player.GetTeam();
		Assert.NotEqual(PunTeams.Team.none, team);
		remote.SetGameIndex(2);
		// The remote takes the other team and reports it. With both players in, the master sends
		// startGame and spawns the local player.
		remote.SetTeam(team == PunTeams.Team.red ? PunTeams.Team.blue : PunTeams.Team.red);
		view.RpcFrom(remote, "notifyTeamChosen", PhotonTargets.MasterClient);
		Play.Do("wait 3");
		Assert.Contains("startGame", remote.ReceivedRpcs);
		Assert.NotNull(GameController.Instance.getLocalPlayer());
		Assert.NotEqual(team, remote.GetTeam());
		return remote;
	}

	[Fact]
	public void VersusWaitsForThePlayersBalancesTheTeamsStartsAndHasChatQuickChatAndTheScoreTab()
	{
		PhotonPlayer remote = StartVersus();
		PhotonView view = GameController.Instance.photonView;
		PunTeams.Team team = PhotonNetwork.player.GetTeam();
		Play.Do("press ToggleAllChat", "type ChatInputField hello all", "press SubmitChat");
		// The player's own messages show the You label before the user name, and they go out to
		// the remote through receiveChat.
		Assert.Contains("text ChatUserName: " + Localized("UI.Ingame.Chat.You") + " " + Environment.UserName + "\ntext ChatMessage: hello all\n", Play.Screen());
		Assert.Contains("receiveChat", remote.ReceivedRpcs);
		// The last argument sets whether a message is for all. The false one, meant for the
		// remote's own team, stays hidden from the other team; the true one shows under the
		// remote's name.
		view.RpcFrom(remote, "receiveChat", PhotonTargets.All, remote, "their team only", false);
		view.RpcFrom(remote, "receiveChat", PhotonTargets.All, remote, "good luck", true);
		Assert.DoesNotContain("their team only", Play.Screen());
		Assert.Contains("text ChatUserName: Chaser\ntext ChatMessage: good luck\n", Play.Screen());

		// QuickChat3 opens the third quick-chat group, and QuickChat1 then sends that group's
		// first line as a chat message.
		Play.Do("press QuickChat3");
		Assert.Equal(Localized("UI.Ingame.QuickChat.3.Title"), Text("QuickChatTitle"));
		Play.Do("press QuickChat1");
		Assert.Contains("text ChatMessage: " + Localized("UI.Ingame.QuickChat.3.1") + "\n", Play.Screen());

		remote.SetPing(80);
		// Holding ShowScores for 3 seconds shows the tab, with each player in their team's column;
		// releasing the key hides it.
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

	[Fact]
	public void AVersusPlayerWhoLeavesKeepsHisTeamsScoreAndTheGameOverGivesVersusXP()
	{
		PhotonPlayer remote = StartVersus();
		PunTeams.Team team = PhotonNetwork.player.GetTeam();
		remote.AddScore(300);
		PhotonNetwork.player.AddScore(400, GameController.ScoreEvent.PHOTO);
		// The remote leaves after scoring, and its team keeps the 300 while chat announces the
		// departure.
		PhotonNetwork.RemoveRemotePlayer(remote);
		Play.Do("wait 2.5");
		Assert.Contains("text ChatMessage: " + string.Format(Localized("UI.Ingame.Network.PlayerDisconnect"), "Chaser") + "\n", Play.Screen());
		string mine = team == PunTeams.Team.blue ? "Blue" : "Red";
		string theirs = team == PunTeams.Team.blue ? "Red" : "Blue";
		Assert.Equal("300", Text(theirs + "ScoreLabel"));

		// A team left empty forfeits: the game is over with its score at 0.
		Play.Do("wait 10");
		Assert.StartsWith("scene: GameOver\n", Play.Screen());
		Assert.Equal("400", Text(mine + "ScoreText"));
		Assert.Equal("0", Text(theirs + "ScoreText"));

		// The won match gives the score times the title's XP multiplier (1.5), shown in the main menu.
		Play.Do("click MainMenuButton", "wait 2.5");
		Assert.Equal("+ 600 pts", Text("PlayerXPText"));
		Play.Do("wait 3");
		// After the count-up, the 600 XP is still below level 1's 1000.
		Assert.Equal("600 / 1000", Text("PlayerXPText"));
	}

	[Fact]
	public void OnlineVotesSleepByMajorityAndResetTheServerWhenAllAgree()
	{
		CreatePrivateFreeRoaming();
		GameController game = GameController.Instance;
		PhotonView view = game.photonView;
		PhotonPlayer first = PhotonNetwork.AddRemotePlayer("First");
		PhotonPlayer second = PhotonNetwork.AddRemotePlayer("Second");
		// Each remote gets a PlayerTornado avatar, whose view ID identifies it as the voter in its
		// vote RPCs.
		int firstAvatar = PhotonNetwork.InstantiateRemote(first, "PlayerTornado", new UnityEngine.Vector3(0f, 0f, -16f), UnityEngine.Quaternion.identity).GetComponent<PhotonView>().viewID;
		int secondAvatar = PhotonNetwork.InstantiateRemote(second, "PlayerTornado", new UnityEngine.Vector3(0f, 0f, -24f), UnityEngine.Quaternion.identity).GetComponent<PhotonView>().viewID;
		Play.Do("wait 0.1");

		// One vote of three does not sleep; two do: seven hours pass.
		float hour = game.unistorm.Hour;
		// The local vote is one of three players, so the hour moves by less than half an hour and
		// chat shows only the vote.
		game.makeOnlineVote(GameController.VotationType.SLEEP);
		Assert.Contains("text ChatMessage: " + Localized("UI.Ingame.Network.SleepVote") + "\n", Play.Screen());
		Play.Do("hold ShowScores", "wait 3.5");
		// On the score tab, the voter's row (the one whose name ends with the user name) has the
		// ready colour and every other row the normal one.
		foreach (UIWidgetsSamples.PlayerScoreTabLineComponent row in UnityEngine.Object.FindObjectsOfType<UIWidgetsSamples.PlayerScoreTabLineComponent>())
			Assert.Equal(row.UserName.text.EndsWith(Environment.UserName) ? row.readyBackgroundColor : row.normalBackgroundColor, row.GetComponent<UIWidgets.ImageAdvanced>().color);
		Play.Do("release ShowScores");
		Assert.InRange(game.unistorm.Hour - hour, 0f, 0.5f);
		view.RpcFrom(first, "receiveVote", PhotonTargets.All, firstAvatar, GameController.VotationType.SLEEP);
		Assert.Contains("text ChatMessage: " + Localized("UI.Ingame.Network.Sleeping") + "\n", Play.Screen());
		// The first player's vote makes two of three, and seven hours pass. The + 24 and % 24 keep
		// the difference right across midnight: going from 20 to 3 gives (3 − 20 + 24) % 24 = 7.
		Assert.InRange((game.unistorm.Hour - hour + 24f) % 24f, 6.9f, 7.5f);

		// A reset needs every player.
		game.makeOnlineVote(GameController.VotationType.RESET);
		view.RpcFrom(first, "receiveVote", PhotonTargets.All, firstAvatar, GameController.VotationType.RESET);
		Assert.DoesNotContain(Localized("UI.Ingame.Network.ResettingServer"), Play.Screen());
		// The second player's vote, the third of three, starts the reset, and the master sends
		// restartServer to the other players.
		view.RpcFrom(second, "receiveVote", PhotonTargets.All, secondAvatar, GameController.VotationType.RESET);
		Assert.Contains("text ChatMessage: " + Localized("UI.Ingame.Network.ResettingServer") + "\n", Play.Screen());
		Assert.Contains("restartServer", second.ReceivedRpcs);
		Play.Do("wait 8");
		Assert.StartsWith("scene: test\n", Play.Screen());
		// After the restart a new GameController runs in the same room.
		Assert.NotSame(game, GameController.Instance);
		Assert.Equal("ONLINE_FREE_ROAMING_1.0_storm_secret", PhotonNetwork.room.Name);
	}

	[Fact]
	public void ConnectionFailedRoomNotFoundAndWrongVersionShowTheirErrorsInTheMainMenu()
	{
		SignIn();
		// With the server down, creating a private game ends in the connect error.
		PhotonNetwork.serverRunning = false;
		Play.Do("click NetworkButton", "click OnlineFreeRoamingButton", "click CreatePrivateGameButton", "wait 0.5");
		Assert.Equal(Localized("UI.Menu.Network.Error.Connect"), Text("ErrorText"));

		PhotonNetwork.serverRunning = true;
		Play.Do("click ErrorDialogButton", "click NetworkButton", "click OnlineFreeRoamingButton", "click JoinPrivateGameButton", "wait 0.5");
		Assert.Equal(Localized("UI.Menu.Network.JoinButton"), Text("ConnectButtonText"));
		// GAME_VERSION in the title data now differs from the 1.0 in the room names. The failed
		// join below still shows its own error first, and the next click on the network button
		// shows the new-version notice instead of the online menu.
		PlayFab.PlayFabStandInServer.TitleData["GAME_VERSION"] = "1.1";
		// No room named nowhere exists, so after 6 seconds the game is in the main menu with the
		// join-private error.
		Play.Do("type RoomNameInputField nowhere", "type RoomPasswordInputField secret", "click ConnectButton", "wait 6");
		Assert.StartsWith("scene: Main Menu\n", Play.Screen());
		Assert.Equal(Localized("UI.Menu.Network.Error.JoinPrivate"), Text("ErrorText"));

		Play.Do("click ErrorDialogButton", "click NetworkButton");
		Assert.Equal(Localized("UI.Menu.Network.NewVersion"), Text("ErrorText"));
	}

	[Fact]
	public void PublicFreeRoamingGivesXPAtTheRestHourAndTheServerRestartsOnDaySeven()
	{
		SignIn();
		GlobalValues.Instance.moddedGame = false;
		Play.Do("click NetworkButton", "click OnlineFreeRoamingButton", "click PublicOnlineGameButton", "wait 8", "click TutorialButton");
		// A public free-roaming room is named by kind, PHOTO, version, at least one more character
		// and the user name, and it holds 10 players.
		Assert.Matches("^ONLINE_FREE_ROAMING_PHOTO_1\\.0_.+_" + Environment.UserName + "$", PhotonNetwork.room.Name);
		Assert.Equal(10, PhotonNetwork.room.MaxPlayers);
		GameController game = GameController.Instance;

		PhotonNetwork.player.AddScore(200);
		// The clock goes to a minute before midnight. At that hour the score of 200 turns into 200
		// × 1.5 / 2 = 150 XP, the score resets to 0, and chat warns that the server will reset.
		game.unistorm.SetDateAndTime(23, 59, 6, 6, 2017);
		Play.Do("wait 2.5");
		Assert.Equal("+ 150 pts", Text("PlayerXPText"));
		Assert.Equal(0, PhotonNetwork.player.GetScore());
		Assert.Contains("text ChatMessage: " + string.Format(Localized("UI.Ingame.Network.ResetServerAlert"), 2) + "\n", Play.Screen());
		Play.Do("wait 6");
		// Six seconds later the gain has been added to playerXP and its line is gone.
		Assert.Equal(150, GlobalValues.Instance.playerXP);
		Assert.Null(Text("PlayerXPText"));

		// Setting the clock to 1:59 brings the reset message within 2.5 seconds, and a new
		// GameController runs in the level 8 seconds after that.
		game.unistorm.SetTime(1, 59);
		Play.Do("wait 2.5");
		Assert.Contains("text ChatMessage: " + Localized("UI.Ingame.Network.ResettingServer") + "\n", Play.Screen());
		Play.Do("wait 8");
		Assert.StartsWith("scene: test\n", Play.Screen());
		Assert.NotSame(game, GameController.Instance);
	}
}
