// The home menus under the HUD canvas: the rest menu (GameController.homeMenuUIObject, HomeRestUI: sit down, nap and
// sleep offline; heal, sleep vote and reset vote online; the time lapse with its progress) and the repair menu
// (homeRepairMenuUIObject, HomeRepairUI: price, repair button, progress). And the houses of the level, each with a
// zone where the player alerts its people: some have people at home, some nobody.
using SmartLocalization.Editor;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static void HomeMenus(GameController controller)
		{
			HomeRestUI rest = controller.homeMenuUIObject.AddComponent<HomeRestUI>();
			Transform t = controller.homeMenuUIObject.transform;
			rest.timeLapseSpeed = 0.25f;
			rest.menuRoot = Make.Go("HomeRestMenu", t, true, true);
			rest.offlineButtons = Make.Go("OfflineButtons", rest.menuRoot.transform, true, true);
			Transform offline = rest.offlineButtons.transform;
			rest.SitDownButtonText = HoursButton(offline, "SitDown", "UI.Ingame.Home.SitDown", rest.sitDown);
			rest.takeANapButtonText = HoursButton(offline, "TakeANap", "UI.Ingame.Home.Nap", rest.takeANap);
			rest.sleepButtonText = HoursButton(offline, "Sleep", "UI.Ingame.Home.Sleep", rest.sleep);
			rest.onlineButtons = Make.Go("OnlineButtons", rest.menuRoot.transform, false, true);
			Transform online = rest.onlineButtons.transform;
			rest.healButton = Make.Button(online, "HealButton", rest.onlineHeal);
			rest.healButtonText = Make.Text(rest.healButton.transform, "HealButtonText");
			rest.onlineSleepButton = Make.Button(online, "OnlineSleepButton", rest.onlineSleep);
			rest.onlineSleepButtonText = Make.Text(rest.onlineSleepButton.transform, "OnlineSleepButtonText");
			rest.onlineSleepDurationText = Make.Text(rest.onlineSleepButton.transform, "OnlineSleepDuration");
			rest.onlineResetButton = Make.Button(online, "OnlineResetButton", rest.onlineServerReset);
			rest.onlineResetButtonText = Make.Text(rest.onlineResetButton.transform, "OnlineResetButtonText");
			rest.voteStartedText = Make.Text(rest.menuRoot.transform, "VoteStarted");
			rest.timeLapseRoot = Make.Go("TimeLapse", t, false, true);
			rest.timeLapseText = Label(rest.timeLapseRoot.transform, "TimeLapseText", "UI.Ingame.Home.Resting");
			rest.timeLapseProgress = Bar(rest.timeLapseRoot.transform, "TimeLapseProgress");
			rest.timeLapseProgress.FullBarText = Make.Text(rest.timeLapseProgress.transform, "TimeLapseProgressFull");
			rest.GameTimerLabelText = Make.Text(t, "HomeGameTimerLabel");

			HomeRepairUI repair = controller.homeRepairMenuUIObject.AddComponent<HomeRepairUI>();
			t = controller.homeRepairMenuUIObject.transform;
			repair.menuRoot = Make.Go("HomeRepairMenu", t, true, true);
			Button repairButton = Make.Button(repair.menuRoot.transform, "RepairHomeButton", repair.startRepairing);
			repair.repairText = Make.Text(repairButton.transform, "RepairHomeText");
			repair.repairPriceText = Make.Text(repairButton.transform, "RepairHomePrice");
			repair.repairRoot = Make.Go("HomeRepairing", t, false, true);
			repair.repairingProgress = Bar(repair.repairRoot.transform, "HomeRepairProgress");
		}

		/// <summary>A rest button: its label and the text of its hours.</summary>
		static Text HoursButton(Transform parent, string name, string localizedKey, UnityEngine.Events.UnityAction onClick)
		{
			Button button = Make.Button(parent, name + "Button", onClick);
			Label(button.transform, name + "Label", localizedKey);
			return Make.Text(button.transform, name + "Hours");
		}

		/// <summary>The houses left of the start, beside the player's home, with the zone at the door where the player knocks.</summary>
		static void Houses()
		{
			Transform houses = Make.Go("Houses").transform;
			HouseAt(houses, "HouseWithPeople", new Vector3(-14f, 0f, -6f), true);
			HouseAt(houses, "EmptyHouse", new Vector3(-14f, 0f, -12f), false);
			HouseAt(houses, "FarmHouse", new Vector3(400f, 0f, -250f), true);
		}

		static void HouseAt(Transform parent, string name, Vector3 position, bool peopleAtHome)
		{
			GameObject houseObject = Make.Go(name, parent);
			houseObject.transform.position = position;
			houseObject.AddComponent<PhotonView>();
			houseObject.AddComponent<AudioSource>();
			House house = houseObject.AddComponent<House>();
			house.peopleAtHome = peopleAtHome;
			house.speakAudioClips = Make.Blanks<AudioClip>(2);
			HomeZoneAt(houseObject.transform, Home.HomeInteraction.Alert, new Vector3(6f, 0f, 0f));
		}

		static void HomeZoneAt(Transform house, Home.HomeInteraction interaction, Vector3 localPosition)
		{
			GameObject zone = Make.Go("HomeZone" + interaction, house);
			zone.transform.localPosition = localPosition;
			BoxCollider trigger = zone.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = new Vector3(3f, 3f, 3f);
			zone.AddComponent<HomeZone>().homeInteraction = interaction;
		}
	}
}
