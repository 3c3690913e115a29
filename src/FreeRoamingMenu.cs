/*
 * Fills the free-roaming setup menu's dropdowns with localized labels when it starts. When
 * startGame runs, it reads each dropdown's selected index and writes the matching setting into the
 * shared GlobalValues instance, then calls Fader.Fade with "Loading". Only indices are read back,
 * so the order in which each init method adds its labels must match the case numbers in startGame.
 * The game mode dropdown's listener locks and greys out the money and fuel dropdowns when the
 * second mode is chosen.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class FreeRoamingMenu : MonoBehaviour
{

    //---Reference to all UI Objects used in menu
    public GameObject selectedObject;
    public MainUIMenu mainUIMenu;
    public Dropdown weatherDropdown;
    public Dropdown timeOfDayDropdown;
    public Dropdown startingMoneyDropdown;
    public Dropdown fuelDropdown;
    public Dropdown gameModeDropdown;
    /// <summary>
    /// Recoloured by the game mode listener, which takes the normal or disabled colour from the
    /// starting money dropdown's colour block for both backgrounds.
    /// </summary>
    public Image startingMoneyBackground;
    public Image fuelbackground;
    //---

    private void Start()
    {
        initWeatherDropdown();
        initTimeOfDayDropdown();
        initStartingMoney();
        initFuel();
        initGameMode();
        MainUIMenu.selectUIObject(selectedObject);
    }

    private void initWeatherDropdown(){
        List<string> labels = new List<string>();
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.FreeRoaming.WeatherOption.1"));
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.FreeRoaming.WeatherOption.2"));
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.FreeRoaming.WeatherOption.3"));
        weatherDropdown.AddOptions(labels);
    }

    private void initTimeOfDayDropdown(){
        List<string> labels = new List<string>();
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.TimeOfDay.1"));
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.TimeOfDay.2"));
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.TimeOfDay.3"));
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.TimeOfDay.4"));
        timeOfDayDropdown.AddOptions(labels);
    }

    private void initStartingMoney(){
        List<string> labels = new List<string>();
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.FreeRoaming.MoneyOption.1"));
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.FreeRoaming.MoneyOption.2"));
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.FreeRoaming.MoneyOption.3"));
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.FreeRoaming.MoneyOption.4"));
        startingMoneyDropdown.AddOptions(labels);
        // Preselects the third money option, which startGame maps to 1000. This is set after
        // AddOptions so that index 2 already exists.
        startingMoneyDropdown.value = 2;
    }

    private void initFuel(){
        List<string> labels = new List<string>();
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.Enabled"));
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.Disabled"));
        fuelDropdown.AddOptions(labels);
    }

    private void initGameMode(){
        List<string> labels = new List<string>();
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.Network.Photo.Title"));
        labels.Add(LanguageManager.Instance.GetTextValue("UI.Menu.Network.TornadoController.Title"));
        gameModeDropdown.AddOptions(labels);
        // Runs only when the selection changes. Nothing here invokes it at start, so the money and
        // fuel dropdowns keep their scene state until the mode is first changed.
        gameModeDropdown.onValueChanged.AddListener(delegate {
            switch(gameModeDropdown.value){
                case 0: 
                    startingMoneyDropdown.interactable = true;
                    fuelDropdown.interactable = true;
                    startingMoneyBackground.color = startingMoneyDropdown.colors.normalColor;
                    fuelbackground.color = startingMoneyDropdown.colors.normalColor;
                    break;
                case 1: 
                    // Index 1 locks money and fuel, but startGame still reads and applies whatever
                    // values those dropdowns hold.
                    startingMoneyDropdown.interactable = false;
                    fuelDropdown.interactable = false;
                    startingMoneyBackground.color = startingMoneyDropdown.colors.disabledColor;
                    fuelbackground.color = startingMoneyDropdown.colors.disabledColor;
                    break;
            }
        });
    }

    public void startGame(){
        // Drops any Photon connection before the settings for this session are written.
        PhotonNetwork.Disconnect();
        //check dropdowns for chosen options
        switch(weatherDropdown.value){
                case 0: 
                GlobalValues.Instance.weather = GlobalValues.Weather.CLEAR;
                break;
            case 1: 
                GlobalValues.Instance.weather = GlobalValues.Weather.CLOUDY;
                break;
            case 2: 
                GlobalValues.Instance.weather = GlobalValues.Weather.LIGHT_RAIN;
                break;

        }

        switch(timeOfDayDropdown.value){
                case 0: 
                GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.MORNING;
                break;
            case 1: 
                GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.AFTERNOON;
                break;
            case 2: 
                GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.EVENING;
                break;
            case 3: 
                GlobalValues.Instance.timeOfDay = GlobalValues.TimeOfDay.NIGHT;
                break;
        }

        // Maps the money option to a starting amount. For example, index 3 gives 10000 and index 0
        // gives 0.
        switch(startingMoneyDropdown.value){
                case 0: 
                GlobalValues.Instance.moneyAtStart = 0f;
                break;
            case 1: 
                GlobalValues.Instance.moneyAtStart = 500f;
                break;
            case 2: 
                GlobalValues.Instance.moneyAtStart = 1000f;
                break;
            case 3: 
                GlobalValues.Instance.moneyAtStart = 10000f;
                break;
        }

        // Index 0 is the "Enabled" label, so it turns car fuel on.
        switch(fuelDropdown.value){
                case 0: 
                GlobalValues.Instance.carFuel = true;
                break;
            case 1: 
                GlobalValues.Instance.carFuel = false;
                break;
        }

        switch(gameModeDropdown.value){
                case 0: 
                GlobalValues.Instance.gameMode = GlobalValues.GameMode.PHOTO;
                break;
            case 1: 
                GlobalValues.Instance.gameMode = GlobalValues.GameMode.TORNADO_CONTROLLER;
                break;
        }
        //Load map
        Fader.Fade("Loading", Color.black, 1f);
    }


}
