/*
 * Lists missions and shows the details of the chosen one. Progress is a single PlayerPrefs
 * integer, the highest unlocked zero-based index, and every tile at or below it is available.
 * Start and OnEnable both select the highest unlocked mission, capped at the last one.
 * selectMission refreshes the tiles, highlights the choice, fills the texts from
 * GlobalValues.missionsValues and localized strings, and updates the leaderboard.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MissionsMenu : MonoBehaviour {
    public GameObject selectedObject;
    public MainUIMenu mainUIMenu;

    public MissionsButton[] missionsButtons;
    
    public Text missionTitle;
    public Text missionDescription;
    public Text missionObjectives;
    public Text missionTimeOfDay;
    public Text missionWeather;
    public Text missionCarAvailable;
    public Text missionCarPods;
    public Text missionCarDamages;
    public Text missionCarFuel;
    public Image missionBackground;

    public LeaderboardMission leaderboard;

    /// <summary>
    /// Zero-based index that startGame hands to GlobalValues.
    /// </summary>
    private int selectedMissionIndex;

    void Start() {
        if(GlobalValues.Instance.isDebug) {
            // Debug unlocks missions at least through index 6 and never lowers saved progress.
            PlayerPrefs.SetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, Mathf.Max(PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX), 6));
        }

        MainUIMenu.selectUIObject(selectedObject);

        // Capped so saved progress beyond the list stays in range; for example, with 5 missions
        // and 6 stored, index 4 is chosen.
        selectMission(Mathf.Min(GlobalValues.Instance.missionsValues.Length - 1, PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, 0)));
    }

    void OnEnable() {
        MainUIMenu.selectUIObject(selectedObject);
        
        selectMission(Mathf.Min(GlobalValues.Instance.missionsValues.Length - 1, PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, 0)));
    }

    private void updateMissionsItems() {
        int index = PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, 0);

        for(int i = 0; i < GlobalValues.Instance.missionsValues.Length; i++) {
            UIWidgetsSamples.MissionsTileItem item = new UIWidgetsSamples.MissionsTileItem();
            item.missionIndex = i + 1;
            // A stored value of 2 unlocks tiles 0, 1 and 2; the number shown on each tile is
            // one-based.
            item.isAvailable = index >= i;

            // Missions without a matching button are skipped.
            if(missionsButtons.Length > i) {
                missionsButtons[i].SetData(item);
                missionsButtons[i].GetComponent<Button>().interactable = item.isAvailable;
                missionsButtons[i].GetComponent<Image>().color = item.isAvailable ? Color.white : missionsButtons[i].GetComponent<Button>().colors.disabledColor;
            }
        }
    }

    public void selectMission(int index) {
        int unlockedCount = PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, 0);

        // Picks above the unlocked index, such as a click on a locked tile, are ignored.
        if(unlockedCount < index) {
            return;
        }

        // Tiles are reset before the highlight is applied, so only the chosen tile keeps it.
        updateMissionsItems();
        
        if(missionsButtons.Length > index) {
            missionsButtons[index].GetComponent<Image>().color = missionsButtons[index].GetComponent<Button>().colors.highlightedColor;            
        }

        selectedMissionIndex = index;

        missionBackground.sprite = GlobalValues.Instance.missionsValues[index].backgroundSprite;
        missionBackground.enabled = true;
        // Shows the one-based number padded to two digits, so index 0 becomes "01".
        missionTitle.text = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Name"), (index + 1).ToString("D2"));
        // The description key uses the zero-based index, unlike the title.
        missionDescription.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Description." + (index));
        missionObjectives.text = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Objectives"), GlobalValues.Instance.missionsValues[index].gameDuration / 60, GlobalValues.Instance.missionsValues[index].getPrimaryObjectiveText(), GlobalValues.Instance.missionsValues[index].getSecondaryObjectiveText());
        // The time-of-day key uses the enum's integer value, while the weather key below uses the
        // enum's name.
        missionTimeOfDay.text = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.TimeOfDay"), SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.TimeOfDay." + (int)GlobalValues.Instance.missionsValues[index].timeOfDay));
        missionWeather.text = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Weather"), SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Weather." + GlobalValues.Instance.missionsValues[index].weather.ToString()));
        missionCarAvailable.text = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.CarAvailable"), GlobalValues.Instance.missionsValues[index].hasCar ? SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Available") : SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Unavailable"));
        missionCarPods.text = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.CarPods"), GlobalValues.Instance.missionsValues[index].podsCount);
        missionCarDamages.text = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.CarDamages"), GlobalValues.Instance.missionsValues[index].carDamages ? SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.ON") : SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.OFF"));
        missionCarFuel.text = String.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Mission.CarFuel"), GlobalValues.Instance.missionsValues[index].carFuel ? SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.ON") : SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.OFF"));

        leaderboard.updateLeaderboard(selectedMissionIndex);
    }

    public void startGame() {
        // Drops the Photon connection and stores the chosen index, which
        // MainUIMenu.resetGameSettings sets back to -1 on return.
        PhotonNetwork.Disconnect();
        GlobalValues.Instance.missionIndex = selectedMissionIndex;
        Fader.Fade("Loading", Color.black, 1f);
    }
}
