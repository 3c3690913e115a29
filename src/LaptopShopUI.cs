/*
 * Drives the laptop shop panel. A purchase, given either as a name or as a StoreZone.UpgradeType,
 * is checked against the player's money and paid for. It is then applied to the shared
 * GlobalValues counters or to the local car or player, and the whole panel is refreshed.
 * updateButtons reads those same counters to decide which buttons stay interactable and fills or
 * blanks their price and label texts, so each cap it checks matches a counter that buyNewUpgrade
 * increments. Buttons left unassigned are skipped by the refresh.
 */
using System;
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class LaptopShopUI : MonoBehaviour
{
    /// <summary>
    /// Owning menu; only its shopIndex is read here, when a car respawn is bought.
    /// </summary>
    public LaptopUIMenu mainMenu;

	/// <summary>
	/// Each button below pairs with one price Text and one label Text from the next two groups;
	/// updateButtons blanks both texts whenever the button is disabled.
	/// </summary>
	[Header("----- Buttons -----")]
    public Button upgradeGPSRadarButton;
    public Button upgradeWindGaugeButton;
    public Button upgradeProbeButton;
	public Button upgradePhotoStorageButton;
	public Button upgradeBandwithButton;
	public Button upgradeBatteryButton;
	public Button convertScoreToMoneyButton;
	public Button respawnCarButton;
	public Button upgradeGasCanButton;
	public Button upgradeReplacementTireButton;
	public Button upgradeHealthButton;

    [Header("----- Price texts -----")]
    public Text upgradeGPSButtonPriceText;
    public Text upgradeWindGaugePriceText;
    public Text upgradeProbePriceText;
    public Text upgradePhotoStoragePriceText;
    public Text upgradeBandwithPriceText;
    public Text upgradeBatteryPriceText;
    public Text convertScoreToMoneyPriceText;
    public Text respawnCarPriceText;
    public Text upgradeGasCanPriceText;
    public Text upgradeReplacementTirePriceText;
    public Text upgradeHealthPriceText;

	[Header("----- Button texts -----")]
    public Text upgradeGPSButtonText;
    public Text upgradeWindGaugeText;
    public Text upgradeProbeText;
    public Text upgradePhotoStorageText;
    public Text upgradeBandwithText;
    public Text upgradeBatteryText;
    public Text convertScoreToMoneyText;
    public Text respawnCarText;
    public Text upgradeGasCanText;
    public Text upgradeReplacementTireText;
    public Text upgradeHealthText;

    /// <summary>
    /// Interactable states are refreshed before the first button is selected, so selection works on
    /// up-to-date buttons.
    /// </summary>
    void OnEnable()
    {
        updateButtons();
        Utils.selectFirstButton(gameObject, true);
    }
    
    /// <summary>
    /// Overload for UI events that pass a name. The name must match an UpgradeType member exactly,
    /// because Enum.Parse is case-sensitive here; otherwise Enum.Parse throws and nothing is
    /// bought.
    /// </summary>
    public void buyNewUpgrade(string upgradeName)
    {
        buyNewUpgrade((StoreZone.UpgradeType)Enum.Parse(typeof(StoreZone.UpgradeType), upgradeName));
    }

    public void buyNewUpgrade(StoreZone.UpgradeType upgrade)
    {
		// The affordability check applies only when money is enabled. On failure the player gets a
		// localized thought and the method returns before any sound, spending or refresh.
		if (GlobalValues.Instance.moneyEnabled() && GlobalValues.Instance.currentMoney.GetValue() < StoreZone.getUpgradePrice(upgrade))
        {
            GameController.Instance.getLocalPlayer().think(LanguageManager.Instance.GetTextValue("Player.Speak.NotEnoughMoney"));
            return;
        }

        // Past this point the purchase goes through: the sound plays and the price is spent before
        // the upgrade's effect is applied.
        GameController.Instance.getLocalPlayer().playMoneyAudioClip();

        GameController.Instance.spendMoney(StoreZone.getUpgradePrice(upgrade));

		// Most cases bump a GlobalValues counter that updateButtons compares against a cap, then
		// push the change to the car or the controller.
		switch (upgrade)
        {
			case StoreZone.UpgradeType.PHOTO_STORAGE:
				// Raises the exposure limit by one batch of getExposureCount() exposures. No
				// counter is kept; updateButtons gates this on the remaining exposures instead.
				GameController.Instance.snapshotScript.addExposuresLimit(GlobalValues.Instance.getExposureCount());
				break;
			
			case StoreZone.UpgradeType.GPS_DISTANCE:
				// One purchase only: updateButtons enables the button while the counter is below
				// 1.
				GlobalValues.Instance.currentGPSUpgrade++;
                GameController.Instance.updateGPSCameras();
				break;

            case StoreZone.UpgradeType.PROBE:
                GlobalValues.Instance.currentProbeUpgrade++;
                // Adds one probe to the car; up to three purchases (counter values 0, 1, 2 pass
                // the cap of 3).
                GameController.Instance.getLocalCar().changePod(1);
                break;

            case StoreZone.UpgradeType.WIND_COMPASS:
                GlobalValues.Instance.currentWindCompassUpgrade++;
				// Sets the compass flag on the local car before calling its toggle RPC; one
				// purchase only (cap 1).
				GameController.Instance.getLocalCar().isWindCompassEnabled=true;
				GameController.Instance.getLocalCar().toggleWindCompassRPC();
                break;

            case StoreZone.UpgradeType.PORTABLE_GAS:
                GlobalValues.Instance.currentPortableGasUpgrade++;
				// Adds one portable gas to the car; up to two purchases (cap 2).
				GameController.Instance.getLocalCar().changePortableGas(1);
                break;

            case StoreZone.UpgradeType.REPLACEMENT_TIRE:
                GlobalValues.Instance.currentReplacementTireUpgrade++;
				// Adds one replacement tire to the car; one purchase only (cap 1).
				GameController.Instance.getLocalCar().changeReplacementTire(1);
                break;

            case StoreZone.UpgradeType.RESPAWN_CAR:
                // No counter and no cap, so this can be bought repeatedly; the shop index comes
                // from the owning menu.
                GameController.Instance.respawnCar(mainMenu.shopIndex);
                break;

            case StoreZone.UpgradeType.SCORE_TO_MONEY:
				// The score is read before resetScores is called, so the amount earned is the
				// score from before the reset. For example, a score of 150 earns 150 money.
				int convertedMoney = PhotonNetwork.player.GetScore();
				PhotonNetwork.player.resetScores();
				GameController.Instance.earnMoney(convertedMoney);
                break;

            case StoreZone.UpgradeType.HEALTH:
                // Adds a fixed 2.5 health; updateButtons offers this only while health is above
                // zero and below the maximum.
                GameController.Instance.getLocalPlayer().addHealth(2.5f);
                break;

            case StoreZone.UpgradeType.BANDWITH:
                // Counter only, with no other effect here; up to two purchases (cap 2).
                GlobalValues.Instance.currentBandwithUpgrade++;
                break;
			
			case StoreZone.UpgradeType.BATTERY:
                // Counter is raised before updateBatteries runs; one purchase only (cap 1).
                GlobalValues.Instance.currentBatteryUpgrade++;
                GameController.Instance.updateBatteries();
                break;
        }
        
        // Refreshing after the effect disables any button whose cap was just reached.
        updateButtons();
    }

    public void updateButtons()
    {
        if (upgradePhotoStorageButton != null)
        {
            // Enabled while remaining exposures stay below 999 minus one batch. For example, if
            // getExposureCount() returned 24, the button stays enabled while fewer than 975
            // exposures remain.
            this.upgradePhotoStorageButton.interactable = GameController.Instance.snapshotScript.getRemainingExposures() < (999 - GlobalValues.Instance.getExposureCount());

            if (upgradePhotoStorageButton.interactable)
            {
				upgradePhotoStoragePriceText.text = string.Format(LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"),StoreZone.getUpgradePrice(StoreZone.UpgradeType.PHOTO_STORAGE));
				upgradePhotoStorageText.text = LanguageManager.Instance.GetTextValue("UI.Ingame.Interact.UpgradeStorage");
            }
            else
            {
                upgradePhotoStoragePriceText.text = string.Empty;
                upgradePhotoStorageText.text = string.Empty;
            }
        }

        if (upgradeGPSRadarButton != null)
        {
			// Upgrades that act on the car also require a local car; with none, the button is
			// disabled and its texts blanked.
			this.upgradeGPSRadarButton.interactable = GameController.Instance.getLocalCar() != null && GlobalValues.Instance.currentGPSUpgrade < 1;

			if (upgradeGPSRadarButton.interactable) {

				if (GlobalValues.Instance.currentGPSUpgrade == 0) {
					upgradeGPSButtonPriceText.text = string.Format(LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"),StoreZone.getUpgradePrice(StoreZone.UpgradeType.GPS_DISTANCE));
					upgradeGPSButtonText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Interact.UpgradeGPS.0");
				} else {
					upgradeGPSButtonPriceText.text = string.Format(LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"),StoreZone.getUpgradePrice(StoreZone.UpgradeType.GPS_DISTANCE));
					upgradeGPSButtonText.text = LanguageManager.Instance.GetTextValue("UI.Ingame.Interact.UpgradeGPS.1");
				}

			} else {
				upgradeGPSButtonPriceText.text = string.Empty;
				upgradeGPSButtonText.text = string.Empty;
			}
        }

        if (upgradeProbeButton != null)
        {
            // Three probe purchases are allowed, for counter values 0, 1 and 2.
            this.upgradeProbeButton.interactable = GameController.Instance.getLocalCar() != null && GlobalValues.Instance.currentProbeUpgrade < 3;

            if (upgradeProbeButton.interactable)
            {
				upgradeProbePriceText.text = string.Format(LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"),StoreZone.getUpgradePrice(StoreZone.UpgradeType.PROBE));
				upgradeProbeText.text = LanguageManager.Instance.GetTextValue("UI.Ingame.Interact.UpgradeProbe");
            }
            else
            {
                upgradeProbePriceText.text = string.Empty;
                upgradeProbeText.text = string.Empty;
            }


        }

        if (upgradeWindGaugeButton != null)
        {
            // One wind compass purchase is allowed, and only while a local car exists.
            this.upgradeWindGaugeButton.interactable = GameController.Instance.getLocalCar() != null && GlobalValues.Instance.currentWindCompassUpgrade < 1;

            if (upgradeWindGaugeButton.interactable)
            {
				upgradeWindGaugePriceText.text = string.Format(LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"),StoreZone.getUpgradePrice(StoreZone.UpgradeType.WIND_COMPASS));
				upgradeWindGaugeText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Interact.UpgradeWindCompass");
            }
            else
            {
                upgradeWindGaugePriceText.text = string.Empty;
                upgradeWindGaugeText.text = string.Empty;
            }
        }

        if (convertScoreToMoneyButton != null)
        {
			// Offered only when the score is positive. The price text stays empty even when the
			// button is enabled.
			this.convertScoreToMoneyButton.interactable = PhotonNetwork.player.GetScore() > 0;

            if (convertScoreToMoneyButton.interactable)
            {
                this.convertScoreToMoneyPriceText.text = string.Empty;
				this.convertScoreToMoneyText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Interact.UpgradeScoreToMoney");
            }
            else
            {
                convertScoreToMoneyPriceText.text = string.Empty;
                convertScoreToMoneyText.text = string.Empty;
            }
        }

        if (respawnCarButton != null)
        {
            // Always interactable, regardless of car, money or previous respawns.
            this.respawnCarButton.interactable = true;

			if (respawnCarButton.interactable) {
				
				respawnCarPriceText.text = string.Format (LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"), StoreZone.getUpgradePrice (StoreZone.UpgradeType.RESPAWN_CAR));
				respawnCarText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Interact.UpgradeCarRespawn");
			} else
			{
				respawnCarPriceText.text = string.Empty;
				respawnCarText.text = string.Empty;
			}
        }

        if (upgradeGasCanButton != null)
        {
            // Two gas can purchases are allowed, for counter values 0 and 1.
            this.upgradeGasCanButton.interactable = GameController.Instance.getLocalCar() != null && GlobalValues.Instance.currentPortableGasUpgrade < 2;

            if (upgradeGasCanButton.interactable)
            {
				upgradeGasCanPriceText.text = string.Format(LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"),StoreZone.getUpgradePrice(StoreZone.UpgradeType.PORTABLE_GAS));
				upgradeGasCanText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Interact.UpgradePortableGas");
            }
            else
            {
                upgradeGasCanPriceText.text = string.Empty;
                upgradeGasCanText.text = string.Empty;
            }
        }

        if (upgradeReplacementTireButton != null)
        {
            // One replacement tire purchase is allowed, and only while a local car exists.
            this.upgradeReplacementTireButton.interactable = GameController.Instance.getLocalCar() != null && GlobalValues.Instance.currentReplacementTireUpgrade < 1;

            if (upgradeReplacementTireButton.interactable)
            {
                upgradeReplacementTirePriceText.text = string.Format (LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"), StoreZone.getUpgradePrice (StoreZone.UpgradeType.REPLACEMENT_TIRE));
				upgradeReplacementTireText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Interact.UpgradeReplacementTire");
            }
            else
            {
                upgradeReplacementTirePriceText.text = string.Empty;
                upgradeReplacementTireText.text = string.Empty;
            }
        }

        if (upgradeHealthButton != null)
        {
            // Both bounds are exclusive: a player at zero health or at full health cannot buy
            // health.
            this.upgradeHealthButton.interactable = GameController.Instance.getLocalPlayer().getCurrentHealth() > 0 && GameController.Instance.getLocalPlayer().getCurrentHealth() < GameController.Instance.getLocalPlayer().getMaxHealth();
							
            if (upgradeHealthButton.interactable)
            {
                upgradeHealthPriceText.text = string.Format(LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"), StoreZone.getUpgradePrice (StoreZone.UpgradeType.HEALTH));
				upgradeHealthText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Interact.UpgradeHealth");
            }
            else
            {
                upgradeHealthPriceText.text = string.Empty;
                upgradeHealthText.text = string.Empty;
            }
        }

        if (upgradeBandwithButton != null)
        {
            // Two bandwidth purchases are allowed and no local car is needed.
            this.upgradeBandwithButton.interactable = GlobalValues.Instance.currentBandwithUpgrade < 2;

            if (upgradeBandwithButton.interactable)
            {
				upgradeBandwithPriceText.text = string.Format(LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"),StoreZone.getUpgradePrice(StoreZone.UpgradeType.BANDWITH));
				upgradeBandwithText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Interact.UpgradeBandwidth");
            }
            else
            {
                upgradeBandwithPriceText.text = string.Empty;
                upgradeBandwithText.text = string.Empty;
            }
        }
		if (upgradeBatteryButton != null)
		{
			// One battery purchase is allowed and no local car is needed.
			this.upgradeBatteryButton.interactable = GlobalValues.Instance.currentBatteryUpgrade < 1;

			if (upgradeBatteryButton.interactable)
			{
				upgradeBatteryPriceText.text = string.Format(LanguageManager.Instance.GetTextValue ("UI.Menu.MoneyValue"),StoreZone.getUpgradePrice(StoreZone.UpgradeType.BATTERY));
				upgradeBatteryText.text = LanguageManager.Instance.GetTextValue ("UI.Ingame.Interact.UpgradeBattery");
			}
			else
			{
				upgradeBatteryPriceText.text = string.Empty;
				upgradeBatteryText.text = string.Empty;
			}
		}
        // Selects the first button again after the refresh, passing false where OnEnable passes
        // true.
        Utils.selectFirstButton(gameObject, false);
    }
}
