/*
 * Pages through character collections, one per page, with a snapping horizontal scroll, showing
 * each collection's title, unlocked count and profile sub-panel. Init loads the collection list
 * into the scroll list, subscribes to page changes and gives every page view its info, sell,
 * upgrade and death-ticket callbacks; Hide removes the page subscription. A page change stores the
 * collection and page index that UpdateUI and orientation handling read. Most actions first call
 * BackgroundClicked, which passes a background click to every page view, and a scroll move larger
 * than THRESHOLD does the same. Redeem codes are entered through an input popup and checked with a
 * PlayFab request.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterInventoryPanel : BasePanel
{
    /// <summary>
    /// With one item per page, a page index equals a collection index, which OnChangePageCallback
    /// relies on.
    /// </summary>
    private const int ITEM_PER_PAGE = 1;
    /// <summary>
    /// Static, so the value computed by Init is shared by every instance.
    /// </summary>
    static float THRESHOLD = 0.01f;

    [SerializeField]
    private TextMeshProUGUI titleText;

    [SerializeField]
    private TextMeshProUGUI unlockedText;

    [SerializeField]
    private ScrollRectExtentionArenaModel scrollRectExtentionArenaModel;

    [SerializeField]
    private HorizontalScrollSnap horizontalScrollSnap;

    [SerializeField]
    private YoutuberProfileSubPanel youtuberProfileSubPanel;

    [SerializeField]
    public GameObject backButtonGO;

    private List<CharacterCollectionModel> items;
    private CharacterCollectionModel characterCollectionModel;
    private int pages;
    private float lastScrollPosition;
    private int currentPage;
    private int lastPage;

    public ArenaCharacterView CorrectActorToSelect
    {
        get
        {
            // The first character view on the first page view.
            return scrollRectExtentionArenaModel.UIElementList[0].firstCharacter;
        }
    }

    public override void Close()
    {
        base.Close();

        SoundsPlayer.Instance.OnButtonClick();
    }

    public void Init()
    {
        items = SettingsProvider.Instance.CharacterCollectionList.CharacterCollectionModelList;
        // Assumes at least one collection; an empty list throws here.
        characterCollectionModel = items[0];
        scrollRectExtentionArenaModel.SetupListOfModels(items);
        lastScrollPosition = scrollRectExtentionArenaModel.ScrollRect.horizontalNormalizedPosition;
        // For example 5 collections give 5 pages.
        pages = Mathf.CeilToInt(items.Count * 1f / ITEM_PER_PAGE);
        // Two percent of one page in normalized scroll units: 5 pages give 1/5 × 0.02 = 0.004.
        THRESHOLD = 1f / pages * 0.02f;
        // Paired with the unsubscription in Hide.
        horizontalScrollSnap.OnChangePageCallback += OnChangePageCallback;
        horizontalScrollSnap.Init(pages, 0);

        for (int i = 0; i < scrollRectExtentionArenaModel.UIElementList.Count; i++)
        {
            InventoryArenaView item = scrollRectExtentionArenaModel.UIElementList[i];
            item.InitCallbacks(OnCharacterGetInfoClicked,
                OnCharacterSellClicked,
                OnCharacterUpgradeClicked,
                OnUseDeathTicket);
        }

        UpdateUI();
    }

    public override void Hide()
    {
        base.Hide();
        horizontalScrollSnap.OnChangePageCallback -= OnChangePageCallback;
    }

    public void MoveToFirstPage()
    {
        // The model and page are updated directly before the scroll is moved to that page.
        OnChangePageCallback(0);
        horizontalScrollSnap.ShowScreenPage(currentPage);
    }

    public void OnChangePageCallback(int page)
    {
        characterCollectionModel = items[page];

        currentPage = page;
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (characterCollectionModel != null)
        {
            youtuberProfileSubPanel.Init(characterCollectionModel, OnProfileClick);
            titleText.text = characterCollectionModel.CharacterCollectionTypeName;
            // Renders as the localized unlocked label, a line break, then a count such as "3/10".
            unlockedText.text = string.Format("{0}\n{1}/{2}", LocalizationProvider.GetString(StringKey.UNLOCKED), characterCollectionModel.UnlockedCounter, characterCollectionModel.AllCharacterInCollectionCounter);
        }
    }

    public void OnEnterCodeButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // Collapses any open page-view state before the popup appears.
        BackgroundClicked();

        MainController.ShowInputPopup(
           LocalizationProvider.GetString(StringKey.INPUT_REDEEM_TITLE),
           LocalizationProvider.GetString(StringKey.INPUT_REDEEM_DESCRIPTION),
           LocalizationProvider.GetString(StringKey.INPUT_REDEEM_PLACEHOLDER),
           (string redeem) =>
           {
               // The popup passes trimmed text, so input of only spaces also lands here and no
               // request is sent.
               if (string.IsNullOrEmpty(redeem))
               {
                   MainController.ShowConfirmPopup(StringKey.INPUT_REDEEM_EMPTY_TITLE, StringKey.INPUT_REDEEM_EMPTY_DESCRIPTION).AddDescriptionIcon("icon_desc_fail");
                   return;
               }

               PlayfabWrapper.UseRedeem(redeem, (UseRedeemCodeResponce responce) =>
               {
                   // A null result shows the already-used popup; otherwise the code is recorded,
                   // its container is granted as one parcel and player data is saved before the
                   // analytics event is posted.
                   UseRedeemCode code = PlayerData.Instance.DataModel.UsedRedemCodes.GetNotUsedCode(redeem, responce.codes);

                   if (code != null)
                   {
                       MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.INPUT_REDEEM_USED_TITLE), LocalizationProvider.GetString(StringKey.INPUT_REDEEM_USED_DESCRIPTION, code.container, code.influencer));
                       PlayerData.Instance.DataModel.UsedRedemCodes.Add(code);
                       PlayerData.Instance.DataModel.Parcels.Add(code.container, AddRewardReason.Undeffined, 1, true);
                       PlayerData.Instance.SaveAll();

                       string eventName = "code_entered";

                       Dictionary<string, object> eventValues = new Dictionary<string, object>
                       {
                          { "CodeUsed", code.container },
                          { "ParcelsGranted", 1 },
                          { "Influencer", code.influencer },
                          { "Campaign", code.campaign }
                       };

                       // The event outcome is only logged and does not affect the granted reward.
                       PlayfabWrapper.PostCustomEvent(eventName, eventValues,
                           (PlayFab.ClientModels.WriteEventResponse data) =>
                           {
                               Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
                           }, (PlayFab.PlayFabError error) =>
                           {
                               Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
                           });
                   }
                   else
                   {
                       MainController.ShowConfirmPopup(StringKey.INPUT_REDEEM_ALREADY_USED_TITLE, StringKey.INPUT_REDEEM_ALREADY_USED_DESCRIPTION);
                   }

               }, () =>
               {
                   // The parameterless callback shows the invalid-code popup; the PlayFab error
                   // callback below logs the error and shows the no-connection popup.
                   MainController.ShowConfirmPopup(StringKey.INPUT_BAD_REDEEM_USED_TITLE, StringKey.INPUT_BAD_REDEEM_USED_DESCRIPTION);
               }, (PlayFab.PlayFabError _error) =>
               {
                   Debug.LogError(_error);
                   MainController.ShowConfirmPopup(StringKey.REDEEM_NO_INTERNET_TITLE, StringKey.REDEEM_NO_INTERNET_DESCRIPTION).AddDescriptionIcon("icon_desc_no connection");
               });

           }, LocalizationProvider.GetString(StringKey.INPUT_REDEEM_CHECK_BUTTON)
       );
    }

    public void OnShopButtonClick()
    {
        // Opens the shop on its parcel tab.
        ScreenController.Instance.Show<ShopPanel>(false).Init(ShopTabEnum.ParcelTab);
    }

    public void OnProfileClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        BackgroundClicked();

        // Nothing opens when the collection has no channel URL.
        if (characterCollectionModel != null && !string.IsNullOrEmpty(characterCollectionModel.YoutubeChanelUrl))
        {
            Application.OpenURL(characterCollectionModel.YoutubeChanelUrl);
        }
    }

    private void OnCharacterSellClicked(CharacterModel _characterModel)
    {
        SoundsPlayer.Instance.OnButtonClick();
        // The list is redrawn only from the completion callback of the sell process.
        InventoryManager.SellCharacterProcess(_characterModel, () =>
        {
            scrollRectExtentionArenaModel.InvalidateUI();
        });
    }

    private void OnCharacterUpgradeClicked(CharacterModel _characterModel)
    {
        SoundsPlayer.Instance.OnButtonClick();

        Callbacks.EmptyCallback onAction = () =>
        {
            scrollRectExtentionArenaModel.InvalidateUI();
        };

        InventoryManager.CharacterUpgadeFlow(_characterModel.ID, onAction);
    }

    private void OnCharacterGetInfoClicked(CharacterModel _characterModel)
    {
        SoundsPlayer.Instance.OnButtonClick();
        BackgroundClicked();
        ScreenController.Instance.Show<CharacterDetailInfoPanel>(false).Init(_characterModel);
    }

    private void OnUseDeathTicket(CharacterModel _characterModel, bool videoReduce)
    {
        // Unlike sell and upgrade, the list is redrawn right after the restore call, not from a
        // callback.
        InventoryManager.RestoreDeathCharacter(_characterModel, videoReduce);
        scrollRectExtentionArenaModel.InvalidateUI();
    }

    public void OnScrollValueChanged()
    {
        float currentPos = scrollRectExtentionArenaModel.ScrollRect.horizontalNormalizedPosition;
        float deltaPos = Mathf.Abs(lastScrollPosition - currentPos);

        // lastScrollPosition moves only when the threshold is crossed, so slow drags add up: with
        // a threshold of 0.004, four steps of 0.001 trigger one background click.
        if (deltaPos > THRESHOLD)
        {
            lastScrollPosition = currentPos;
            BackgroundClicked();
        }
    }

    public void OnBackgroundClicked()
    {
        BackgroundClicked();
    }

    private void BackgroundClicked()
    {
        List<InventoryArenaView> list = scrollRectExtentionArenaModel.UIElementList;

        for (int i = 0; i < list.Count; i++)
        {
            InventoryArenaView item = list[i];
            item.BackgroundClick();
        }
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);
        // Captured before RefreshScrollRect reinitialises the snap at page 0, so the current page
        // can be restored.
        lastPage = currentPage;
        RefreshScrollRect(_newOrientatio);
        BackgroundClicked();
    }

    protected void RefreshScrollRect(Orientation _newOrientatio)
    {

        // Portrait uses 106 pixels between items, landscape none; the content size is recalculated
        // before the list is redrawn.
        scrollRectExtentionArenaModel.SpaceInPixels = _newOrientatio == Orientation.Landscape ? 0 : 106;
        scrollRectExtentionArenaModel.ForceRecalculateContentSize();
        scrollRectExtentionArenaModel.InvalidateUI();

        lastScrollPosition = scrollRectExtentionArenaModel.ScrollRect.horizontalNormalizedPosition;
        // The snap is rebuilt at page 0 and then moved back to the page saved before the rotation.
        horizontalScrollSnap.Init(pages, 0);
        horizontalScrollSnap.ShowScreenPage(lastPage);
    }

    public void PreviousScreen()
    {
        SoundsPlayer.Instance.OnButtonClick();

        // A Unity object tests false when unassigned or destroyed, so the click sound still plays
        // but no scroll happens.
        if (horizontalScrollSnap)
        {
            horizontalScrollSnap.PreviousScreen();
        }
    }

    public void NextScreen()
    {
        SoundsPlayer.Instance.OnButtonClick();

        if (horizontalScrollSnap)
        {
            horizontalScrollSnap.NextScreen();
        }
    }
}
