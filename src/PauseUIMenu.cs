/*
 * Switches the pause menu between its main and settings panels and gives controller input a
 * focused button. Pressing Cancel while paused in settings returns to the main panel.
 */
using UnityEngine;

public class PauseUIMenu : MonoBehaviour {
	public GameObject MainMenu;
	public GameObject Settings;

	private NetworkUIMenu networkScript;

	// Update is called once per frame
	void Update () {
		if (GameController.Instance.isPause && Input.GetButtonDown ("Cancel") && Settings.GetActive ()) {
			showMainMenu();
		}
	}

	/// <summary>
	/// True while the settings panel is hidden.
	/// </summary>
	public bool isRootMenu () {
		return !Settings.GetActive ();
	}

	public void ExitGame () {
		Resume ();

		GameController.Instance.exitToMainMenu ();
	}

	public void showSettingsMenu () {
		Settings.SetActive (true);
		MainMenu.SetActive (false);
	}

	public void showMainMenu () {
		Settings.SetActive (false);
		MainMenu.SetActive (true);
		selectFirstButton();
	}

	public void Resume () {
		GameController.Instance.togglePause (true);
	}

	public void toggleMenu () {
		MainMenu.SetActive (!MainMenu.GetActive ());
		selectFirstButton ();
	}

	/// <summary>
	/// Clears the selection, then in controller mode selects the first Button in
	/// FindObjectsOfType's result whose name contains "Button", so navigation has a starting point;
	/// with other input nothing stays selected.
	/// </summary>
	private void selectFirstButton () {
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

		if (GlobalValues.Instance.inputMode == InputControl.eInputState.Controller) {
			UnityEngine.UI.Button[] buttons = GameObject.FindObjectsOfType<UnityEngine.UI.Button>();

			foreach(UnityEngine.UI.Button button in buttons) {
				if(button.name.Contains("Button")) {
					UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(button.gameObject);
					break;
				}
			}
		}
	}

}
