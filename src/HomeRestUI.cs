/*
 * Runs the home rest panel in two modes. Offline, the sit, nap and sleep choices set UniStorm's
 * day and night lengths to timeLapseSpeed until a wake-up hour. They fill a progress bar and give
 * health when the lapse ends, and the original lengths are restored either way. Online, the panel
 * has heal, sleep-vote and reset-vote buttons. Update shows vote progress instead of the menu
 * while the local player is among the voters. Every frame, in both modes, the in-game clock label
 * is refreshed.
 */
using UnityEngine;
using UIWidgets;
using UnityEngine.UI;
using SmartLocalization;
using SmartLocalization.Editor;
using Photon;

public class HomeRestUI : UnityEngine.MonoBehaviour
{
    [HideInInspector]
    public GameObject offlineButtons;
    [HideInInspector]
    public GameObject onlineButtons;
    [HideInInspector]
    public Text SitDownButtonText;
    [HideInInspector]
    public Text takeANapButtonText;
    [HideInInspector]
    public Text sleepButtonText;
    [HideInInspector]
    public Button healButton;
    [HideInInspector]
    public Text healButtonText;
    [HideInInspector]
    public Button onlineSleepButton;
    [HideInInspector]
    public Text onlineSleepDurationText;
    [HideInInspector]
    public Text onlineSleepButtonText;
    [HideInInspector]
    public Button onlineResetButton;
    [HideInInspector]
    public Text onlineResetButtonText;
    [HideInInspector]
    public Text GameTimerLabelText;
    [HideInInspector]
    public GameObject menuRoot;
    [HideInInspector]
    public GameObject timeLapseRoot;
    [HideInInspector]
    public Text timeLapseText;
    public Progressbar timeLapseProgress;
    [HideInInspector]
    public Text voteStartedText;

    /// <summary>
    /// Durations in game hours for the three offline choices; sleepTime is also shown on the online
    /// sleep button.
    /// </summary>
    private int sitDownTime = 1;
    private int takeANapTime = 3;
    private int sleepTime = 7;
    /// <summary>
    /// Written into both UniStorm's dayLength and nightLength for the whole lapse, in place of the
    /// values saved below.
    /// </summary>
    public float timeLapseSpeed = 1;

    /// <summary>
    /// Read once in Start, before any lapse can change them, so stopTimeLapse can put the original
    /// lengths back.
    /// </summary>
    private float initialDayTimeSpeed;
    private float initialNightTimeSpeed;
    private bool isTimeLapse;
    /// <summary>
    /// Hour of day, in the 0 to 24 range, at which the lapse ends; cleared to 0 when it stops.
    /// </summary>
    private float wakeUpHour;
    private float startTimeLapseHour;
    private float healthRecovered; 
    private int elapsedHours;

    private UniStormWeatherSystem_C unistorm;

    private void Start()
    {
        // In online games the button labels start empty and are filled by updateOnlineButtons from
        // Update. LocalizedText on the lapse label is turned off so the label keeps the vote text
        // that Update writes.
        if (GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS || GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING)
        {
            onlineButtons.SetActive(true);
            offlineButtons.SetActive(false);

            timeLapseText.GetComponent<LocalizedText>().enabled = false;
            healButtonText.text = string.Empty;
            onlineSleepButtonText.text = string.Empty;
            onlineResetButtonText.text = string.Empty;
        }
        else
        {
            onlineButtons.SetActive(false);
            offlineButtons.SetActive(true);
        }
        unistorm = GameController.Instance.unistorm;

        initialDayTimeSpeed = unistorm.dayLength;
        initialNightTimeSpeed = unistorm.nightLength;

        SitDownButtonText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.TimeHour"), sitDownTime);
        takeANapButtonText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.TimeHour"), takeANapTime);
        sleepButtonText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.TimeHour"), sleepTime);
        onlineSleepDurationText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.TimeHour"), sleepTime);
    }

    void OnEnable()
    {
        Utils.selectFirstButton(this.gameObject);
    }

    /// <summary>
    /// Leaving the panel mid-lapse ends it as a forced quit. The time speeds are restored, but no
    /// health is given.
    /// </summary>
    void OnDisable()
    {
        if (isTimeLapse)
        {
            stopTimeLapse(true);
        }
    }

    public void sitDown()
    {
        startTimeLapse(sitDownTime);
    }

    public void takeANap()
    {
        startTimeLapse(takeANapTime);
    }

    public void sleep()
    {
        startTimeLapse(sleepTime);
    }

    /// <summary>
    /// Adds an amount equal to max health. Update only makes the heal button interactable while
    /// health is above 0 and below max.
    /// </summary>
    public void onlineHeal()
    {
        if (GameController.Instance.getLocalPlayer() != null)
        {
            GameController.Instance.getLocalPlayer().addHealth(GameController.Instance.getLocalPlayer().getMaxHealth());
        }
    }

    public void onlineSleep()
    {
        GameController.Instance.makeOnlineVote(GameController.VotationType.SLEEP);
    }

    public void onlineServerReset()
    {
        GameController.Instance.makeOnlineVote(GameController.VotationType.RESET);
    }

    /// <summary>
    /// Wraps the wake hour past midnight. For example, Hour 20 plus 7 gives 27, which is at least
    /// 24, so the wake hour is 3. Health gained is 2.5 per hour, so a 7-hour sleep gives 17.5.
    /// </summary>
    private void startTimeLapse(int hours)
    {
        if (unistorm.Hour + hours >= 24)
        {
            wakeUpHour = unistorm.Hour + hours - 24;
        }
        else
        {
            wakeUpHour = unistorm.Hour + hours;
        }
        healthRecovered = 2.5f * hours;
        elapsedHours = hours;
        startTimeLapseHour = unistorm.Hour;
        unistorm.dayLength = timeLapseSpeed;
        unistorm.nightLength = timeLapseSpeed;
        menuRoot.SetActive(false);
        timeLapseRoot.SetActive(true);
        timeLapseProgress.Value = 0;
        isTimeLapse = true;
    }

    private void stopTimeLapse(bool isForceQuit)
    {
        if (!isForceQuit && GameController.Instance.getLocalPlayer() != null)
        {
            GameController.Instance.getLocalPlayer().addHealth(healthRecovered);
        }
        isTimeLapse = false;
        wakeUpHour = 0;
        startTimeLapseHour = 0;
        unistorm.dayLength = initialDayTimeSpeed;
        unistorm.nightLength = initialNightTimeSpeed;
        menuRoot.SetActive(true);
        timeLapseRoot.SetActive(false);
        timeLapseProgress.Value = 0;

        // Passes the planned duration in seconds (7 h gives 25200), also when OnDisable cut the
        // lapse short.
        GameController.Instance.updateTornadoesAfterTimeLapse(elapsedHours * 60 * 60);
    }

    void Update()
    {
        if (isTimeLapse)
        {
            // No wrap: start 10, wake 13, Hour 11.5 gives 1.5 / 3 → 50%.
            if (startTimeLapseHour < wakeUpHour)
            {
                timeLapseProgress.Value = (int)(((unistorm.Hour - startTimeLapseHour) / (wakeUpHour - startTimeLapseHour)) * 100);
            }
            else if (unistorm.Hour < startTimeLapseHour)
            {
                timeLapseProgress.Value = (int)(((unistorm.Hour + 24 - startTimeLapseHour) / (wakeUpHour + 24 - startTimeLapseHour)) * 100);
            }
            else
            {
                // Wrapped lapse still before midnight: start 20, wake 3, Hour 22 gives 2/7 → 28%.
                timeLapseProgress.Value = (int)(((unistorm.Hour - startTimeLapseHour) / ((wakeUpHour + 24) - startTimeLapseHour)) * 100);
            }
            // Hour alone would pass this test before midnight in a wrapping lapse (22 ≥ 3). The
            // hour counter must therefore also equal the wake hour's whole part.
            if (unistorm.hourCounter == Mathf.FloorToInt(wakeUpHour) && unistorm.Hour >= wakeUpHour)
            {
                stopTimeLapse(false);
            }
        }

        if (GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS || GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_FREE_ROAMING)
        {
            // While a vote runs and the local player's view ID is among the voters, the menu is
            // replaced by the vote bar. The bar is filled by the time since the vote began over
            // the vote duration.
            if (GameController.Instance.currentVotationType != GameController.VotationType.NONE && GameController.Instance.votationPlayerIds.ContainsKey(GameController.Instance.getLocalPlayer().GetComponent<PhotonView>().viewID))
            {
                menuRoot.SetActive(false);
                timeLapseRoot.SetActive(true);
                timeLapseProgress.EmptyBarText.enabled = false;
                timeLapseProgress.FullBarText.enabled = false;
                timeLapseProgress.Value = (int)((Time.time - GameController.Instance.startedVotationTime) / GameController.Instance.voteDuration * 100);

                switch(GameController.Instance.currentVotationType)
                {
                    case GameController.VotationType.SLEEP:
                        // Sleep needs a majority, (int)(n × 0.5) + 1: 4 players gives 3 and 5
                        // players gives 3.
                        timeLapseText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Ingame.Home.SleepingVotes"), GameController.Instance.votationPlayerIds.Count, (int)(PhotonNetwork.playerList.Length * 0.5f) + 1);
                        break;
                    case GameController.VotationType.RESET:
                        // Reset shows the vote count against the full player count.
                        timeLapseText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Ingame.Home.ResettingVotes"), GameController.Instance.votationPlayerIds.Count, PhotonNetwork.playerList.Length);
                        break;
                }

            }
            else
            {
                menuRoot.SetActive(true);
                timeLapseRoot.SetActive(false);
                // Heal is offered only to a living player below max health, and its label is
                // blanked otherwise.
                if (healButton != null)
                {
                    healButton.interactable = (GameController.Instance.getLocalPlayer().getCurrentHealth() > 0 && GameController.Instance.getLocalPlayer().getCurrentHealth() < GameController.Instance.getLocalPlayer().getMaxHealth());
                    if (healButton.interactable)
                    {
                        healButtonText.text = LanguageManager.Instance.GetTextValue("UI.Ingame.Home.Heal");
                    }
                    else
                    {
                        healButtonText.text = string.Empty;
                    }
                }
                // A running vote of one kind leaves only that kind's button interactable; with no
                // vote, both are.
                switch (GameController.Instance.currentVotationType)
                {
                    case GameController.VotationType.SLEEP:
                        onlineSleepButton.interactable = true;
                        onlineResetButton.interactable = false;
                        updateOnlineButtons();
                        voteStartedText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Ingame.Home.SleepingVotes"), GameController.Instance.votationPlayerIds.Count, (int)(PhotonNetwork.playerList.Length * 0.5f) + 1);
                        break;
                    case GameController.VotationType.RESET:
                        onlineSleepButton.interactable = false;
                        onlineResetButton.interactable = true;
                        updateOnlineButtons();
                        voteStartedText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Ingame.Home.ResettingVotes"), GameController.Instance.votationPlayerIds.Count, PhotonNetwork.playerList.Length);
                        break;
                    case GameController.VotationType.NONE:
                        onlineSleepButton.interactable = true;
                        onlineResetButton.interactable = true;
                        updateOnlineButtons();
                        voteStartedText.text = string.Empty;
                        break;
                }
            }
        }
        GameController.updateTimeOfDay(GameTimerLabelText, unistorm);
    }

    /// <summary>
    /// Labels follow interactable state: a non-interactable button gets empty text, and an
    /// interactable one gets its localized label back.
    /// </summary>
    private void updateOnlineButtons()
    {
        if (onlineSleepButton.interactable)
        {
            onlineSleepButtonText.text = LanguageManager.Instance.GetTextValue("UI.Ingame.Home.Sleep");
            onlineSleepDurationText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.TimeHour"), sleepTime);
        }
        else
        {
            onlineSleepButtonText.text = string.Empty;
            onlineSleepDurationText.text = string.Empty;
        }

        if (onlineResetButton.interactable)
        {
            onlineResetButtonText.text = LanguageManager.Instance.GetTextValue("UI.Ingame.Home.Reset");
        }
        else
        {
            onlineResetButtonText.text = string.Empty;
        }
        Utils.selectFirstButton(this.gameObject, false);
    }
}
