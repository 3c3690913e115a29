/*
 * Walks the player from the free roaming start to the home and the nearby houses, then checks each
 * interaction there. Resting skips hours and heals, repairs cost money per step, and warning a
 * house pays score once. Online, the home offers an instant heal and shows vote counts. Text reads
 * a named on-screen text through MatchTests.Text, Walk holds an input axis for a time, and
 * WalkHome loads the level and steps left to the home's door. All distances in Walk calls are
 * relative to where the previous walk ended.
 */
using UnityEngine;
using Xunit;

public class HomeTests
{
	static string Text(string name)
	{
		return MatchTests.Text(name);
	}

	// From the free roaming start, step left to the door of the home (its rest zone), then walk on along the houses.
	static void Walk(string axis, float seconds)
	{
		// The sign of seconds picks the axis direction and its size the hold time, so Walk("Move
		// Vertical", -1.5f) sends "axis Move Vertical -1" and "wait 1.5". The invariant culture
		// keeps the dot in the number, and the axis is zeroed with 0.2 s to stop.
		Play.Do("axis " + axis + " " + (seconds > 0 ? 1 : -1), "wait " + System.Math.Abs(seconds).ToString(System.Globalization.CultureInfo.InvariantCulture), "axis " + axis + " 0", "wait 0.2");
	}

	static void WalkHome()
	{
		Play.Begin("Loading");
		// Five seconds lets the loading scene reach the level before any walking.
		Play.Do("wait 5");
		Walk("Move Horizontal", -2f);
	}

	[Fact]
	public void RestingAtHomeLetsTheHoursPassAndGivesHealthBack()
	{
		WalkHome();
		Player player = GameController.Instance.getLocalPlayer();
		// The damage leaves room to heal: an hour of rest brings health to 75% and the later sleep
		// to 100%.
		player.damage(5f);
		Assert.Equal("Rest", Text("PlayerInteractionLabel"));
		Play.Do("press Interact", "wait 0.1");
		Assert.Equal("1 h", Text("SitDownHours"));
		Assert.Equal("3 h", Text("TakeANapHours"));
		Assert.Equal("7 h", Text("SleepHours"));
		float hour = GameController.Instance.unistorm.Hour;

		Play.Do("click SitDownButton", "wait 1");
		Assert.Equal("Resting...", Text("TimeLapseText"));
		Assert.Null(Text("SitDownHours"));
		Play.Do("wait 2");
		Assert.Equal("75%", Text("HealthLabel"));
		// Hours wrap at 24, so adding 24 and taking the remainder measures elapsed time across
		// midnight: from 23.5 to 0.6 gives (0.6 - 23.5 + 24) % 24 = 1.1.
		Assert.InRange((GameController.Instance.unistorm.Hour - hour + 24f) % 24f, 1f, 1.2f);

		Play.Do("click SleepButton", "wait 12");
		Assert.Equal("100%", Text("HealthLabel"));
		// Measured from the same start hour, 1 hour sitting plus 7 hours sleeping gives 8.
		Assert.InRange((GameController.Instance.unistorm.Hour - hour + 24f) % 24f, 8f, 8.3f);
		Play.Do("press Cancel");
		Assert.Null(Text("SleepHours"));
		Assert.False(GameController.Instance.isPause);
	}

	[Fact]
	public void TheHomeIsRepairedForItsPriceAndNotWithoutTheMoney()
	{
		WalkHome();
		// One more second forward from the door reaches the house's repair point.
		Walk("Move Vertical", 1f);
		Assert.Equal("Repair the house", Text("PlayerInteractionLabel"));
		Play.Do("press Interact", "wait 0.1");
		Assert.Equal("$500", Text("RepairHomePrice"));
		// The first $500 repair takes money from 1000 to 500 and progress to 50%; while it runs
		// the price is not shown.
		Play.Do("click RepairHomeButton", "wait 5");
		Assert.Equal("500", Text("MoneyLabel"));
		Assert.Equal("50%", Text("HomeRepairProgressPercent"));
		Assert.Null(Text("RepairHomePrice"));
		// Once the first repair is over, the second payment empties the money. The third click
		// then finds nothing to pay with, so the price stays on offer and a thought explains why.
		Play.Do("wait 5.5", "click RepairHomeButton", "wait 0.1");
		Assert.Equal("0", Text("MoneyLabel"));
		Play.Do("wait 10.5", "click RepairHomeButton", "wait 0.1");
		Assert.Equal("0", Text("MoneyLabel"));
		Assert.Equal("I don't have enough money.", Text("PlayerThoughtLabel"));
		Assert.Equal("$500", Text("RepairHomePrice"));
	}

	[Fact]
	public void AlertingAHouseEvacuatesItsPeopleForScoreOrFindsNobodyAtHome()
	{
		WalkHome();
		Walk("Move Vertical", -1.5f);
		Assert.Equal("Warn the residents", Text("PlayerInteractionLabel"));
		// Warning takes about 4.5 s and gives 200 score. A second warning of the same house, and
		// one of the next house, find nobody and add nothing.
		Play.Do("press Interact", "wait 4.5");
		Assert.Equal(200, PhotonNetwork.player.GetScore());
		Assert.Contains(Text("PlayerThoughtLabel"), Thoughts("EvacuatePeople"));

		Play.Do("press Interact", "wait 4.5");
		Assert.Equal(200, PhotonNetwork.player.GetScore());
		Assert.Contains(Text("PlayerThoughtLabel"), Thoughts("NobodyAtHome"));

		Walk("Move Vertical", -1.5f);
		Play.Do("press Interact", "wait 4.5");
		Assert.Equal(200, PhotonNetwork.player.GetScore());
		Assert.Contains(Text("PlayerThoughtLabel"), Thoughts("NobodyAtHome"));
	}

	[Fact]
	public void OnlineTheHomeHealsAndShowsTheVotesEachNeeds()
	{
		OnlineTests.CreatePrivateFreeRoaming();
		PhotonPlayer first = PhotonNetwork.AddRemotePlayer("First");
		PhotonPlayer second = PhotonNetwork.AddRemotePlayer("Second");
		// Two remote avatars spawned 16 and 24 units south make three voters with the local
		// player, which is why the counts read /3.
		int firstAvatar = PhotonNetwork.InstantiateRemote(first, "PlayerTornado", new Vector3(0f, 0f, -16f), Quaternion.identity).GetComponent<PhotonView>().viewID;
		PhotonNetwork.InstantiateRemote(second, "PlayerTornado", new Vector3(0f, 0f, -24f), Quaternion.identity);
		GameController.Instance.getLocalPlayer().damage(5f);
		Play.Do("click TutorialButton");
		Walk("Move Horizontal", -2f);
		Play.Do("press Interact", "wait 0.1");
		Assert.Equal("Heal", Text("HealButtonText"));
		// Online, the heal is immediate, and the offline rest durations are not offered.
		Play.Do("click HealButton", "wait 0.1");
		Assert.Equal("100%", Text("HealthLabel"));
		Assert.Null(Text("HealButtonText"));
		Assert.Null(Text("SitDownHours"));

		// The vote is sent as an RPC from the first remote player with that player's avatar view
		// ID, which starts a reset vote.
		GameController.Instance.photonView.RpcFrom(first, "receiveVote", PhotonTargets.All, firstAvatar, GameController.VotationType.RESET);
		Play.Do("wait 0.1");
		Assert.Equal("Reset votes: 1/3", Text("VoteStarted"));
		Assert.Null(Text("OnlineSleepButtonText"));
		// The local player's vote raises the count to 2/3, and the reset button is no longer
		// offered.
		Play.Do("click OnlineResetButton", "wait 0.1");
		Assert.Equal("Reset votes: 2/3", Text("TimeLapseText"));
		Assert.Null(Text("OnlineResetButtonText"));
	}

	static string[] Thoughts(string name)
	{
		// Each thought has three localised variants with keys ending .1 to .3, so any one of them
		// passes.
		return System.Array.ConvertAll(new[] { 1, 2, 3 }, i => SmartLocalization.LanguageManager.Instance.GetTextValue("Player.Speak." + name + "." + i));
	}
}
