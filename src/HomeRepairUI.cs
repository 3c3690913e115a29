/*
 * Runs the home repair panel. The repair button checks funds, spends the repair price and swaps
 * the menu for a progress view. It then asks the Home to start repairing. Each frame the panel
 * copies the Home's repair progress and swaps back once the Home stops repairing. The Home is
 * fetched in OnEnable, so Update depends on the panel having been enabled first.
 */
using UnityEngine;
using UIWidgets;
using UnityEngine.UI;
using SmartLocalization;

public class HomeRepairUI : MonoBehaviour
{
    [HideInInspector]
    public Text repairPriceText;
    [HideInInspector]
    public Text repairText;
    [HideInInspector]
    public GameObject menuRoot;
    [HideInInspector]
    public GameObject repairRoot;

    private Home playerHome;
    public Progressbar repairingProgress;

    void OnEnable()
    {
        if (playerHome == null)
        {
            playerHome = GameController.Instance.home;
        }

        Utils.selectFirstButton(this.gameObject);
    }

    public void startRepairing()
    {
        // Money is only checked when money is enabled. With money off, the repair starts without
        // comparing the balance to the price.
        if (GlobalValues.Instance.moneyEnabled() && GlobalValues.Instance.currentMoney.GetValue() < playerHome.combinedHouse.getRepairPrice())
        {
            GameController.Instance.getLocalPlayer().think(LanguageManager.Instance.GetTextValue("Player.Speak.NotEnoughMoney"));
            return;
        }

        GameController.Instance.getLocalPlayer().playMoneyAudioClip(); 
        GameController.Instance.spendMoney(playerHome.combinedHouse.getRepairPrice());
        menuRoot.SetActive(false);
        repairRoot.SetActive(true);
        repairingProgress.Value = 0;
        playerHome.startRepairingHouseRPC();
    }

    private void stopRepairing()
    {
        menuRoot.SetActive(true);
        repairRoot.SetActive(false);
        repairingProgress.Value = 0;
    }

    void Update()
    {
        if (playerHome.isRepairingHouse)
        {
            repairingProgress.Value = playerHome.repairingProgressPercent;
        }
        else if (repairRoot.activeInHierarchy)
        {
            stopRepairing();
        }
        
		repairPriceText.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.MoneyValue"), playerHome.combinedHouse.getRepairPrice());
		repairText.text = LanguageManager.Instance.GetTextValue("UI.Ingame.Interact.repairHome");
    }
}
