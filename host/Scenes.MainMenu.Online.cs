// The main menu's network menu (NetworkUIMenu): the status text, the versus mode chooser (photo, survive and tornado
// controller, each for 2, 4 or 8 players), the room name and password dialog with its connect button, and the count
// of players and rooms online.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The order of these counts gives each mode button's option index: 2 players is option 0,
		/// 4 is option 1 and 8 is option 2.
		/// </summary>
		static readonly int[] versusPlayerCounts = { 2, 4, 8 };

		static GameObject NetworkMenu(Transform parent, MainUIMenu menu)
		{
			GameObject networkObject = Make.Go("NetworkMenu", parent, false, true);
			Transform t = networkObject.transform;
			NetworkUIMenu network = networkObject.AddComponent<NetworkUIMenu>();
			network.mainMenu = menu;
			network.statusText = Make.Text(t, "NetworkStatusText");

			network.gameModeChooser = Make.Go("GameModeChooser", t, false, true);
			Transform chooser = network.gameModeChooser.transform;
			// Only the photo row's first button is kept as the chooser's selected object; the
			// buttons returned for the survive and tornado controller rows are dropped.
			network.gameModeChooserSelectedObject = VersusModeButtons(chooser, "Photo", "UI.Menu.Network.Photo.Title", network.choosePhoto);
			VersusModeButtons(chooser, "Survive", "UI.Menu.Network.Survive.Title", network.chooseSurvive);
			VersusModeButtons(chooser, "TornadoController", "UI.Menu.Network.TornadoController.Title", network.chooseTornadoController);

			network.namePasswordDialog = Make.Go("NamePasswordDialog", t, false, true);
			Transform dialog = network.namePasswordDialog.transform;
			network.roomNameText = LabeledInputField(dialog, "RoomNameInputField", "UI.Menu.Network.RoomName");
			network.roomPasswordText = LabeledInputField(dialog, "RoomPasswordInputField", "UI.Menu.Network.RoomPassword");
			// The connect button calls network.joinLobby, which is where the room name and
			// password typed above are taken up.
			Button connect = Make.Button(dialog, "ConnectButton", network.joinLobby);
			network.connectButtonText = Make.Text(connect.transform, "ConnectButtonText");
			// The room name field, not the password field or the connect button, is stored as the
			// dialog's selected object.
			network.namePasswordDialogSelectedObject = network.roomNameText.gameObject;

			GameObject playersCount = Make.Go("OnlinePlayersCount", t, false, true);
			network.onlinePlayersCountText = Make.Text(playersCount.transform, "LobbyStatisticsText");
			return networkObject;
		}

		/// <summary>A mode's title and its buttons, one per player count (the option index 0, 1 or 2); returns the first.</summary>
		static GameObject VersusModeButtons(Transform parent, string mode, string localizedKey, UnityAction<int> choose)
		{
			Transform row = Make.Go(mode + "Mode", parent, true, true).transform;
			Label(row, mode + "Title", localizedKey);
			GameObject first = null;
			for (int i = 0; i < versusPlayerCounts.Length; i++)
			{
				// A fresh copy per pass, so each lambda captures its own index; capturing i itself
				// would hand every button the value 3 it has after the loop.
				int option = i;
				Button button = Make.Button(row, mode + versusPlayerCounts[i] + "Button", () => choose(option));
				// The visible label is the bare count, such as "4", while the object name joins
				// mode and count, such as "Survive4Button".
				Make.Text(button.transform, mode + versusPlayerCounts[i] + "ButtonText", versusPlayerCounts[i].ToString());
				// Keeps the first button made; it stays null only if versusPlayerCounts is empty.
				first = first ?? button.gameObject;
			}
			return first;
		}

		static InputField LabeledInputField(Transform parent, string name, string localizedKey)
		{
			Transform row = Make.Go(name + "Row", parent, true, true).transform;
			Label(row, name + "Label", localizedKey);
			InputField field = Make.Child<InputField>(row, name);
			// The field draws its typed text through this child Text.
			field.textComponent = Make.Text(field.transform, name + "Text");
			return field;
		}
	}
}
