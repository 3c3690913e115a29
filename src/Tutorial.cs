/*
 * Shows a named tutorial panel from the configured list, pauses the game, selects the panel's
 * button and unlocks the cursor. It freezes time only in single-player game types. hideTutorial
 * undoes these steps and records in PlayerPrefs that the shown tutorial was seen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TeamUtility.IO;

public class Tutorial : MonoBehaviour {

	public GameObject tutorialRoot;

	public GameObject button;

	public Text title;
	public Text description;
	public Image image;

	public TutorialValues[] tutorials;

	public string freeRoamingTutorialName;

	private TutorialValues currentTutorial;

	void Start()
	{
		tutorialRoot.SetActive(false);
	}

	public void showTutorial(string tutorialName)
	{
		currentTutorial = null;

		// The first entry whose name matches wins; an unknown name leaves the panel hidden and the
		// game state unchanged.
		foreach(TutorialValues _currentTutorial in tutorials)
			if(_currentTutorial.tutorialName == tutorialName)
			{
				currentTutorial = _currentTutorial;
				break;
			}

		if(currentTutorial == null)
			return;

		tutorialRoot.SetActive(true);

		title.text = currentTutorial.getTutorialTitle();
		description.text = currentTutorial.getTutorialDescription();
		image.sprite = currentTutorial.image;

		GameController.Instance.isPause = true;

		// Selecting the button lets a controller dismiss the panel without a mouse.
		EventSystem.current.SetSelectedGameObject(button);

		if(GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION || GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_FREE_ROAMING)
			Time.timeScale = 0f;

		GameController.Instance.changeCursorLock(false);
	}

	public void hideTutorial()
	{
		// Uses currentTutorial, so this expects an earlier successful showTutorial call.
		PlayerPrefs.SetInt(PlayerPrefsManager.TUTORIAL + currentTutorial.tutorialName, 1); 

		// Restored to 1 unconditionally, even when showTutorial did not freeze time.
		Time.timeScale = 1f;

		tutorialRoot.SetActive(false);

		GameController.Instance.isPause = false;

		GameController.Instance.changeCursorLock(true);
	}
}
