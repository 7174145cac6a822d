/*
 * Inventory screen with three tabs, one of which is current at a time. Each tab activation hides
 * all tabs, records the chosen one and shows it. UpdateUI refreshes the coin count and re-shows
 * the current tab so that it redraws from the player data.
 */
using UnityEngine;

using TMPro;
using Scripts.Core.Types;

public class InventoryPanel : BasePanel
{
    [SerializeField]
    private TextMeshProUGUI coinsCountText;
    [SerializeField]
    private TabButton charactersTabButton;
    [SerializeField]
    private TabButton itemsTabButton;
    [SerializeField]
    private TabButton chestTabButton;
    [SerializeField]
    private BaseTabPanel charactersTab;
    [SerializeField]
    private BaseTabPanel itemsTab;
    [SerializeField]
    private BaseTabPanel chestsTab;

    [SerializeField]
    private BaseTabPanel currentTab;

    public override void Show()
    {
        base.Show();
        UpdateUI();
        // Opening the panel always starts on the characters tab, through its tab button.
        charactersTabButton.OnTabClick();
    }

    public void OnClickShopButton()
    {
        ScreenController.Instance.Show<ShopPanel>(false).Init(ShopTabEnum.ParcelTab);
    }

    public void OnCharactersTabActivated()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.None, "OnCharactersTabActivated");
        HideAllTabs();
        currentTab = charactersTab;
        charactersTab.Show(this);
    }

    public void OnItemsTabActivated()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.None, "OnItemsTabActivated");
        HideAllTabs();
        currentTab = itemsTab;
        itemsTab.Show(this);
    }

    public void OnChestsTabActivated()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.None, "OnChestsTabActivated");
        HideAllTabs();
        currentTab = chestsTab;
        chestsTab.Show(this);
    }

    void HideAllTabs()
    {
        // Cleared while all tabs are hidden; the activating method sets it again right after.
        currentTab = null;
        charactersTab.Hide();
        itemsTab.Hide();
        chestsTab.Hide();
    }

    public void UpdateUI()
    {
        var cash = PlayerData.Instance.DataModel.Cash;
        // Coins are zero-padded to six digits, so 42 shows as "000042 Coins". Counts of seven or
        // more digits show in full.
        coinsCountText.text = string.Format("{0} Coins", cash.Coins.ToString("000000"));

        if (currentTab != null)
        {
            currentTab.Show(this);
        }
    }
}
