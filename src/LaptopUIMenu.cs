/*
 * Runs the laptop menu. Tab buttons switch which panel in menus is active, and a strip of player
 * attributes (score, money, photo storage, health) is refreshed every frame. Each attribute
 * remembers its previous value; when that value changes, a pop-up shows the signed difference in
 * green or red and fades out in Update. Enabling the menu resets those remembered values, so
 * changes made while it was disabled produce no pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaptopUIMenu : MonoBehaviour
{
    
    public Color selectedTabColor;
    public Color unselectedTabColor;
    
    /// <summary>
    /// menus and PanelButtons share indices: showMenu(i) activates menus[i], and the tab keys step
    /// through PanelButtons from the index showMenu last recorded.
    /// </summary>
    public GameObject[] menus;
    /// <summary>
    /// Menu indices that show unavailableScreen instead of their panel, but only when money is
    /// disabled or the game is a single-player mission.
    /// </summary>
    public int[] unavailableMissionMenus;
    public Button[] PanelButtons;
    public GameObject unavailableScreen;
    
    [Header("----- Player attributes -----")]
    public Text scoreText;
    public Text photoStorageText;
	public Text moneyText;
    public Text healthText;
    public GameObject scoreEventUIView;
    public Text scoreChangeText;
    public GameObject photoStorageEventUIView;
    public Text photoStorageChangeText;
    public GameObject moneyEventUIView;
    public Text moneyChangeText;
    public GameObject healthEventUIView;
    public Text healthChangeText;

    /// <summary>
    /// Each attribute has the same four fields: a visibility flag, a fade duration in seconds, the
    /// elapsed fade time, and the last seen value, where -1 means no baseline yet.
    /// </summary>
    private bool isScoreEventVisible;
    private float scoreEventVisibleTime = 1.0f;
    private float scoreEventTimer;
    private int lastScoreValue = -1;
    private bool isMoneyEventVisible;
    private float moneyEventVisibleTime = 1.0f;
    private float moneyEventTimer;
    private int lastMoneyValue = -1;
    private bool isPhotoStorageEventVisible;
    private float photoStorageEventVisibleTime = 1.0f;
    private float photoStorageEventTimer;
    private int lastPhotoStorageValue = -1;
    private bool isHealthEventVisible;
    private float healthEventVisibleTime = 1.0f;
    private float healthEventTimer;
    private int lastHealthValue = -1;
    private int currentTabSelected;

    /// <summary>
    /// Read by LaptopShopUI when a car respawn is bought.
    /// </summary>
    [HideInInspector]
    public int shopIndex;

    void OnEnable()
    {
        scoreEventUIView.SetActive(false);
        moneyEventUIView.SetActive(false);
        photoStorageEventUIView.SetActive(false);
        healthEventUIView.SetActive(false);

        // With -1, the next updateAttributes only records baselines and shows no pop-up.
        lastScoreValue = -1;
        lastMoneyValue = -1;
        lastPhotoStorageValue = -1;
        lastHealthValue = -1;

        updateAttributes();

        // Invokes the first tab's click handlers as if it were clicked, each time the menu is
        // enabled.
        PanelButtons[0].onClick.Invoke();
    }
	
    /// <summary>
    /// Only the selected tab is made non-interactable and gets the highlight colour.
    /// </summary>
    public void ChangeSelectionButton(Button b)
    {
        // All tabs are reset first, so b ends up as the only highlighted, non-interactable tab.
        for (int  i = 0; i < PanelButtons.Length; i++)
        {
            PanelButtons[i].interactable = true;
            PanelButtons[i].GetComponent<Image>().color = unselectedTabColor;
        }
        
        b.interactable = false;
        b.GetComponent<Image>().color = selectedTabColor;
    }

    public void showMenu(int index)
    {
        // Hidden up front, so it stays visible only when the chosen menu turns out to be
        // unavailable.
        unavailableScreen.SetActive(false);
        
        for (int i = 0; i<menus.Length; i++)
        {
            if (i==index)
            {
                // Restricted indices apply only in this mode; otherwise the chosen menu is always
                // shown.
                if (!GlobalValues.Instance.moneyEnabled() || GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION)
                {
                    bool show = true;

                    foreach (int unavailableIndex in unavailableMissionMenus)
                    {
                        if (unavailableIndex == index)
                        {
                            unavailableScreen.SetActive(true);
                            show = false;
                        }
                    }

                    menus[i].SetActive(show);
                }
                else
                {
                    menus[i].SetActive(true);
                }

            }
            else
            {
                menus[i].SetActive(false);
            }
		}

        // Recorded even for an unavailable tab, so the tab keys step from it.
        currentTabSelected = index;
    }

    /// <summary>
    /// The four show*Change methods share one pattern. Zero does nothing. The difference is printed
    /// without a plus sign (5 or -3), green when positive and red when negative. Resetting the
    /// timer restarts the fade even if one is already running.
    /// </summary>
    private void showScoreChange(int scoreAmount)
    {
        if (scoreAmount == 0) {
            return;
        }

        scoreEventUIView.SetActive(true);
        scoreChangeText.text = string.Empty + scoreAmount;

        if (scoreAmount > 0)
        {
            scoreChangeText.color = Color.green;
        }
        else
        {
            scoreChangeText.color = Color.red;
        }

        scoreEventTimer = 0.0f;
        isScoreEventVisible = true;
    }

    private void showMoneyChange(int moneyAmount)
    {
        if (moneyAmount == 0) {
            return;
        }

        moneyEventUIView.SetActive(true);
        moneyChangeText.text = string.Empty + moneyAmount;

        if (moneyAmount > 0)
        {
            moneyChangeText.color = Color.green;
        }
        else
        {
            moneyChangeText.color = Color.red;
        }

        moneyEventTimer = 0.0f;
        isMoneyEventVisible = true;
    }

    private void showPhotoStorageChange(int photoStorageAmount)
    {
        if (photoStorageAmount == 0) {
            return;
        }

        photoStorageEventUIView.SetActive(true);
        photoStorageChangeText.text = string.Empty + photoStorageAmount;

        if (photoStorageAmount > 0)
        {
            photoStorageChangeText.color = Color.green;
        }
        else
        {
            photoStorageChangeText.color = Color.red;
        }

        photoStorageEventTimer = 0.0f;
        isPhotoStorageEventVisible = true;
    }

    private void showHealthChange(int healthAmount)
    {
        if (healthAmount == 0) {
            return;
        }

        healthEventUIView.SetActive(true);
        healthChangeText.text = string.Empty + healthAmount;

        if (healthAmount > 0)
        {
            healthChangeText.color = Color.green;
        }
        else
        {
            healthChangeText.color = Color.red;
        }

        healthEventTimer = 0.0f;
        isHealthEventVisible = true;
    }

    private void updateAttributes()
    {

		// Each value is compared with the one from the previous call, which runs every frame from
		// Update, so a pop-up reflects the change since the last frame.
		int currentScore = PhotonNetwork.player.GetScore();

        if (lastScoreValue != -1 && lastScoreValue != currentScore)
        {
            showScoreChange(currentScore - lastScoreValue);
        }

		lastScoreValue = currentScore;

		// The money value is cast to int before it is compared and displayed.
		int currentMoney = (int)GlobalValues.Instance.currentMoney.GetValue();

        if (lastMoneyValue != -1 && lastMoneyValue != currentMoney)
        {
            showMoneyChange(currentMoney - lastMoneyValue);
        }

		lastMoneyValue = currentMoney;

        int currentPhotoStorage = GameController.Instance.snapshotScript.exposuresRemaining;

        if (lastPhotoStorageValue != -1 && lastPhotoStorageValue != currentPhotoStorage)
        {
            showPhotoStorageChange(currentPhotoStorage - lastPhotoStorageValue);
        }

        lastPhotoStorageValue = currentPhotoStorage;


        // Health is scaled by 10 and floored: 7.35 becomes 73 and is shown as 73%. Pop-up
        // differences use the same scale.
        int currentHealth = Mathf.FloorToInt(GameController.Instance.getLocalPlayer().getCurrentHealth()*10.0f);

        if (lastHealthValue != -1 && lastHealthValue != currentHealth)
        {
            showHealthChange(currentHealth - lastHealthValue);
        }

        lastHealthValue = currentHealth;


		scoreText.text = lastScoreValue.ToString();
		moneyText.text = lastMoneyValue.ToString();
		// Shows remaining exposures over the current limit.
		photoStorageText.text = GameController.Instance.snapshotScript.exposuresRemaining.ToString() + "/" + GameController.Instance.snapshotScript.snapshotLimit.ToString();
		healthText.text = lastHealthValue + "%";
    }

    void Update()
    {
        // Tab keys work only while paused and are clamped at both ends with no wrap-around. With 4
        // tabs and tab 3 selected, NextTab invokes tab 3 again.
        if (GameController.Instance.isPause) {
			if (Input.GetButtonDown ("NextTab")) {
				PanelButtons [Mathf.Min (PanelButtons.Length - 1, currentTabSelected + 1)].onClick.Invoke ();
			}
			if (Input.GetButtonDown ("PreviousTab")) {
				PanelButtons [Mathf.Max (0, currentTabSelected - 1)].onClick.Invoke ();
			}
		}

        if (isScoreEventVisible)
        {
            scoreEventTimer +=  Time.deltaTime;
            
            foreach (Image i in scoreEventUIView.GetComponentsInChildren<Image>())
            {
                Color col = i.color;
                // Alpha is min(1, duration - elapsed). With a duration of 1.0, alpha is 0.75 at
                // 0.25 s and reaches 0 at 1 s, and the view is hidden once elapsed exceeds the
                // duration. A longer duration would hold full alpha until its last second.
                col.a = Mathf.Min(1.0f, scoreEventVisibleTime - scoreEventTimer);
                i.color = col;
            }

            Color col2 = scoreChangeText.color; 
            col2.a = Mathf.Min(1.0f, scoreEventVisibleTime - scoreEventTimer);
            scoreChangeText.color = col2;
            
			if (scoreEventTimer > scoreEventVisibleTime)
			{
                isScoreEventVisible = false;
                scoreEventUIView.SetActive(false);
            }
        }

        if (isMoneyEventVisible)
        {
            // Same fade as the score pop-up, applied to the money view and text.
            moneyEventTimer += Time.deltaTime;

            foreach (Image i in moneyEventUIView.GetComponentsInChildren<Image>())
            {
                Color col = i.color;
                col.a = Mathf.Min(1.0f, moneyEventVisibleTime - moneyEventTimer);
                i.color = col;
            }

            Color col2 = moneyChangeText.color;
            col2.a = Mathf.Min(1.0f, moneyEventVisibleTime - moneyEventTimer);
            moneyChangeText.color = col2;

            if (moneyEventTimer > moneyEventVisibleTime)
            {
                isMoneyEventVisible = false;
                moneyEventUIView.SetActive(false);
            }
        }

        if (isPhotoStorageEventVisible)
        {
            // Same fade as the score pop-up, applied to the photo storage view and text.
            photoStorageEventTimer += Time.deltaTime;

            foreach (Image i in photoStorageEventUIView.GetComponentsInChildren<Image>())
            {
                Color col = i.color;
                col.a = Mathf.Min(1.0f, photoStorageEventVisibleTime - photoStorageEventTimer);
                i.color = col;
            }

            Color col2 = photoStorageChangeText.color;
            col2.a = Mathf.Min(1.0f, photoStorageEventVisibleTime - photoStorageEventTimer);
            photoStorageChangeText.color = col2;

            if (photoStorageEventTimer > photoStorageEventVisibleTime)
            {
                isPhotoStorageEventVisible = false;
                photoStorageEventUIView.SetActive(false);
            }
        }

        if (isHealthEventVisible)
        {
            // Same fade as the score pop-up, applied to the health view and text.
            healthEventTimer += Time.deltaTime;

            foreach (Image i in healthEventUIView.GetComponentsInChildren<Image>())
            {
                Color col = i.color;
                col.a = Mathf.Min(1.0f, healthEventVisibleTime - healthEventTimer);
                i.color = col;
            }

            Color col2 = healthChangeText.color;
            col2.a = Mathf.Min(1.0f, healthEventVisibleTime - healthEventTimer);
            healthChangeText.color = col2;

            if (healthEventTimer > healthEventVisibleTime)
            {
                isHealthEventVisible = false;
                healthEventUIView.SetActive(false);
            }
        }

        // Runs after the fades, so a change detected here starts its pop-up at full alpha on the
        // next frame.
        updateAttributes();
    }
}
