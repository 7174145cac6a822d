/*
 * Runs the parcel opening screen. Each parcel gets a freshly instantiated gacha box that the
 * player taps to shake; the parcel is then removed from local data, added on the PlayFab server,
 * found in the inventory and consumed, and its granted items are converted, tinted by rarity and
 * shown by GachaStage2. Clicks advance only after a set count per state, and every stateIndex
 * assignment restarts that count. PlayerParcelsKeeper's waiting flag stays set while server calls
 * are in flight and is cleared on each failure path and when rewards are shown. A failed server
 * add restores the parcel locally.
 */
using PlayFab;
using PlayFab.ClientModels;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Types;
using Scripts.Services.Achievements.Events;
using Scripts.Services.AppsFlyer;
using Scripts.Services.Jobs.Providers.Objective.Events;

public class ParcelOpenPanel : BasePanel
{
    [SerializeField] public Button openParcelButton;
    [SerializeField] public GameObject backButtonGO;
    [SerializeField] private GameObject particleHitFx;
    [SerializeField] private GameObject nextParcelGameobj;
    [SerializeField] private ParcelOpenForeground foreground;
    [SerializeField] private GachaStage2 gachaStage2;
    [SerializeField] private GameObject gachaContainer;

    /// <summary>
    /// Extra clicks needed per state. With 5, the sixth click after a state change goes through,
    /// because OnParcelClick tests clicksLeft before decrementing it.
    /// </summary>
    [SerializeField] private int clicksToProcessNext = 5;

    /// <summary>
    /// Reward effect tints, chosen per model by ColorOnActorRarity.
    /// </summary>
    private static readonly Color Basic_COLOR = new Color(0.26666668f, 0.85882354f, 0.29411766f);
    private static readonly Color Boujee_COLOR = new Color(1, 0.8156863f, 0.20784314f);
    private static readonly Color GOAT_COLOR = new Color(1, 0.4627451f, 0.85882354f);
    private static readonly Color LowKey_COLOR = new Color(0.6392157f, 0.9098039f, 1);

    private Callbacks.EmptyCallback onClose;
    private Callbacks.EmptyCallback onbackButtonClose;

    /// <summary>
    /// Container name of the current parcel, sent as ParcelType in the parcel_opened analytics
    /// event.
    /// </summary>
    private string modelProcessedId = "!!!empty!!!";

    private ParcelModel modelToShow;
    /// <summary>
    /// Name and catalog recorded in ContainerAdded; ProcessPlayerInventory uses them to find and
    /// consume the matching inventory item.
    /// </summary>
    private string modelToOpenName = "!!!empty!!!";
    private string modelToOpenCatalog = "!!!empty!!!";

    /// <summary>
    /// Reward models collected by ProcessConsumingItem; each Init replaces this with a new list.
    /// </summary>
    private List<ParcelOpenedModel> openedModels;
    private List<ParcelModel> parcelsToProcess;

    /// <summary>
    /// Every assignment, even of the same value, resets clicksLeft to clicksToProcessNext, so each
    /// state begins with a full click count.
    /// </summary>
    private ParcelOpenState stateIndex
    {
        get
        {
            return _stateIndex;
        }
        set
        {
            _stateIndex = value;
            clicksLeft = clicksToProcessNext;
        }
    }
    private GachaBoxView currentGachBox;

    private ParcelOpenState _stateIndex;
    private int clicksLeft;

    /// <summary>
    /// Granted items still waiting for conversion; ProcessConsumingItem shows the rewards once this
    /// drops to zero.
    /// </summary>
    private int itemsInCurrentContainer = 0;

    /// <summary>
    /// Keeps the caller's list itself rather than a copy. The first parcel is removed from it here,
    /// and later ones are removed by OnNextPurcelClick.
    /// </summary>
    public ParcelOpenPanel Init(List<ParcelModel> _parcelsToProcess, Callbacks.EmptyCallback _onClose, Callbacks.EmptyCallback _onbackButtonClose = null)
    {
        this.parcelsToProcess = _parcelsToProcess;
        var parcelOpenModel = this.GetFirstFromParcelsToProcess();
        this.Init(parcelOpenModel, _onClose, _onbackButtonClose);
        return this;
    }

    /// <summary>
    /// Removes and returns the head of parcelsToProcess, or returns null when the list is missing
    /// or empty.
    /// </summary>
    private ParcelModel GetFirstFromParcelsToProcess()
    {
        if (this.parcelsToProcess == null || this.parcelsToProcess.Count == 0)
        {
            return null;
        }
        var parcelOpenModel = this.parcelsToProcess[0];
        this.parcelsToProcess.RemoveAt(0);
        return parcelOpenModel;
    }

    /// <summary>
    /// Resets the panel for one parcel: hides the next button, returns to Start, hides stage two,
    /// rebinds both effect views and builds a new gacha box. The RewardsFx Initialize calls must
    /// come before ShowRewards, which tints their slots.
    /// </summary>
    public ParcelOpenPanel Init(ParcelModel _parcelModelToProcess, Callbacks.EmptyCallback _onClose, Callbacks.EmptyCallback _onbackButtonClose = null)
    {
        this.nextParcelGameobj.SetActive(false);
        this.stateIndex = ParcelOpenState.Start;
        this.onClose = _onClose;
        this.modelToShow = _parcelModelToProcess;
        this.modelProcessedId = this.modelToShow.ContainerName;
        this.onbackButtonClose = _onbackButtonClose;

        this.gachaStage2.Deactivate();
        this.gachaStage2.RewardsFx.Initialize();

        // When no prefab is found the box is null. Shaking, box animation and ShowStage2 then do
        // nothing, but clicks still count down toward AddContainer.
        currentGachBox = LoadGachaBox(_parcelModelToProcess);
        if (currentGachBox != null)
        {
            currentGachBox.RewardsFx.Initialize();
            currentGachBox.EndAnimationEvent += ShowStage2;
        }

        this.openedModels = new List<ParcelOpenedModel>();
        this.openParcelButton.interactable = true;
        return this;
    }

    private void ShowStage2()
    {
        // Unsubscribes first so stage two is activated only once per box.
        currentGachBox.EndAnimationEvent -= ShowStage2;
        gachaStage2.Activate();
    }    

    /// <summary>
    /// Every click shakes the box. Only the click that finds clicksLeft at zero resets the count,
    /// sends the current state to the box animator and, in Start state with no request pending,
    /// adds the container. Example with clicksToProcessNext 5: clicks one to five see 5 down to 1
    /// and return, and the sixth sees 0.
    /// </summary>
    public void OnParcelClick()
    {
        this.ShakeParcel();
        if (this.clicksLeft-- > 0)
        {
            return;
        }
        this.clicksLeft = this.clicksToProcessNext;
        this.SetParcelState(this.stateIndex);
        // A parcel request is already in flight, so no second one is started.
        if (PlayerParcelsKeeper.IsWaitingParcel)
        {
            return;
        }
        switch (this.stateIndex)
        {
            case ParcelOpenState.Start:
                {
                    this.AddContainer(this.modelToShow);
                    break;
                }
            default:
                break;
        }
    }

    private void ShowVFX()
    {
        var particlePos = Input.mousePosition;
        // Maps the mouse pixel position into reference-resolution units centred on zero, then
        // places the hit effect locally under this panel. Example: Screen.width 2160, mouse x 1620
        // and reference x 1080 give 1620 / 2160 * 1080 - 540 = 270.
        particlePos.x = particlePos.x / Screen.width * UIRoot.Instance.Scaler.referenceResolution.x - UIRoot.Instance.Scaler.referenceResolution.x / 2f;
        particlePos.y = particlePos.y / Screen.height * UIRoot.Instance.Scaler.referenceResolution.y - UIRoot.Instance.Scaler.referenceResolution.y / 2f;

        var particle = Instantiate(this.particleHitFx, this.transform);
        particle.transform.localPosition = particlePos;
        // Reached only through ShakeParcel, which has already checked currentGachBox for null.
        var audioClip = currentGachBox.AudioClip;
        SoundsPlayer.Instance.PlaySound(audioClip);
    }

    public void ShakeParcel()
    {
        if (currentGachBox != null)
        {
            ShowVFX();
            currentGachBox.ShakeParcel();
        }
    }

    public void SetParcelState(ParcelOpenState index)
    {
        if (currentGachBox != null)
        {
            currentGachBox.SetParcelState(index);
        }
    }

    public void SetParcelForegroundState(ParcelOpenState stateIndex)
    {
        this.foreground.SetParcelForegroundState(stateIndex);
    }

    /// <summary>
    /// Removes the parcel from local data and saves before the server call. It sets the waiting
    /// flag so further clicks cannot start another request; ContainerAddingFailed adds the parcel
    /// back. Setting stateIndex last also resets the click count.
    /// </summary>
    public void AddContainer(ParcelModel _modelToAdd)
    {
        PlayerParcelsKeeper.SetWaitingParcel(true);
        PlayerData.Instance.DataModel.Parcels.Remove(this.modelToShow.ContainerName);
        PlayerData.Instance.SaveLocal();
        AccountManager.AddContainer(_modelToAdd.ContainerName, _modelToAdd.ContainerCatalog, ContainerAdded, ContainerAddingFailed);
        this.stateIndex = ParcelOpenState.ContainerAdding;
    }

    /// <summary>
    /// Fetches the inventory so that ProcessPlayerInventory can find the instance id of the
    /// container just added.
    /// </summary>
    public void OnOpenParcel()
    {
        this.stateIndex = ParcelOpenState.OpenParcelRequest;
        AccountManager.GetUserInventory(this.ProcessPlayerInventory, this.ProcessPlayerInventoryFailed);
    }

    /// <summary>
    /// Runs each callback that was set; onbackButtonClose is optional in Init.
    /// </summary>
    public override void Close()
    {
        SoundsPlayer.Instance.OnButtonClick();
        base.Close();
        if (this.onClose != null)
        {
            this.onClose();
        }
        if (this.onbackButtonClose != null)
        {
            this.onbackButtonClose();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            PlayerData.Instance.SaveLocalData();
        }
    }

    /// <summary>
    /// The server add succeeded. Raises the parcel-open and job events, records the container's
    /// name and catalog, and immediately requests the inventory so the container can be consumed.
    /// </summary>
    private void ContainerAdded(string _containerName)
    {
        this.stateIndex = ParcelOpenState.ContainerAdded;
        EventsSystem.ProccessEvent(new ParcelOpenEvent());
        EventsSystem.ProccessEvent(new OpenParcelJobEvent() { Count = 1, ID = _containerName });
        this.modelToOpenName = this.modelToShow.ContainerName;
        this.modelToOpenCatalog = this.modelToShow.ContainerCatalog;
        this.OnOpenParcel();
    }

    /// <summary>
    /// Undoes AddContainer's local removal by adding the parcel back and saving. The restore
    /// happens even when the panel is inactive; only the popup and error handling are skipped then.
    /// </summary>
    private void ContainerAddingFailed(PlayFabError error)
    {
        PlayerParcelsKeeper.SetWaitingParcel(false);
        PlayerData.Instance.DataModel.Parcels.Add(this.modelToShow.ContainerName, AddRewardReason.Undeffined, 1, true);
        PlayerData.Instance.SaveLocal();
        Logger.Log(LogMode.Error, LoggerLogType.Playfab, "failed to add container, return to player ");
        if (this.gameObject == null || this.gameObject.activeInHierarchy == false)
        {
            return;
        }
        MainController.ShowConfirmPopup(StringKey.FAILED_TO_OPEN_PARCEL_TITLE, StringKey.FAILED_TO_OPEN_PARCEL_DESCRIPTION).AddCloseActions(this.Close);
        AccountManager.ProcessError(error, null, () => { });
    }

    private void ProcessPlayerInventory(GetUserInventoryResult inventory)
    {
        foreach (var item in inventory.Inventory)
        {
            if (item.ItemId == this.modelToOpenName)
            {
                // Only the first inventory instance matching the name is consumed; no match
                // clears the waiting flag.
                PlayfabWrapper.ConsumeContainer(item.ItemInstanceId, this.modelToOpenCatalog, this.ProcessConsumeContainer, this.ProcessConsumeContainerError);
                return;
            }
        }
        // No matching item was found. The waiting flag is cleared, but the parcel is not returned
        // to local data.
        PlayerParcelsKeeper.SetWaitingParcel(false);
        if (this.gameObject == null || this.gameObject.activeInHierarchy == false)
        {
            return;
        }
        MainController.ShowConfirmPopup(StringKey.FAILED_TO_OPEN_PARCEL_TITLE, StringKey.FAILED_TO_OPEN_PARCEL_DESCRIPTION).AddCloseActions(this.Close);
    }

    /// <summary>
    /// The inventory request failed. Clears the waiting flag and, if the panel is active, shows the
    /// failure popup; the parcel is not restored locally.
    /// </summary>
    private void ProcessPlayerInventoryFailed(PlayFabError error)
    {
        PlayerParcelsKeeper.SetWaitingParcel(false);
        if (this.gameObject == null || this.gameObject.activeInHierarchy == false)
        {
            return;
        }
        MainController.ShowConfirmPopup(StringKey.FAILED_TO_OPEN_PARCEL_TITLE, StringKey.FAILED_TO_OPEN_PARCEL_DESCRIPTION).AddCloseActions(this.Close);
        AccountManager.ProcessError(error, null, () => { });
    }

    private void ProcessConsumeContainer(UnlockContainerItemResult _grantedContainer)
    {
        // The counter is set before any conversion starts, so each ProcessConsumingItem callback
        // counts down from the full total. For example, three granted items reach zero on the
        // third callback.
        this.itemsInCurrentContainer = _grantedContainer.GrantedItems.Count;
        List<string> grantedIds = new List<string>();
        foreach (var item in _grantedContainer.GrantedItems)
        {
            InventoryManager.ConvertPlayfabInventoryItem(item, ProcessConsumingItem);
            grantedIds.Add(item.ItemId);
        }
        // With no granted items, no conversion callback comes. Rewards are shown here with the
        // empty openedModels list, and ShowRewards then goes straight to the next-parcel check.
        if (_grantedContainer.GrantedItems.Count == 0)
        {
            PlayerParcelsKeeper.SetWaitingParcel(false);
            // this != null uses Unity's overloaded comparison, which is false once the panel has
            // been destroyed.
            if (this != null && this.gameObject != null)
            {
                StartCoroutine(this.ShowRewards(this.openedModels, this.CheckToShowOpenNextParcelButton));
                this.stateIndex = ParcelOpenState.ParcelItemsAdded;
                this.SetParcelState(this.stateIndex);
                this.SetParcelForegroundState(this.stateIndex);
            }
        }
        // Keys CO and GE go into the first and second Cash arguments respectively, cast to int;
        // any other key is only logged.
        if (_grantedContainer.VirtualCurrency == null)
        {
            return;
        }
        foreach (var kvp in _grantedContainer.VirtualCurrency)
        {
            if (kvp.Key == "CO")
            {
                PlayerData.Instance.DataModel.AddCash(new Cash((int)kvp.Value, 0), AddRewardReason.OpenParcel);
            }
            else if (kvp.Key == "GE")
            {
                PlayerData.Instance.DataModel.AddCash(new Cash(0, (int)kvp.Value), AddRewardReason.OpenParcel);
            }
            else
            {
                Logger.Log(LogMode.Normal, LoggerLogType.Playfab, string.Format("new currency added {0}-{1}", kvp.Key, kvp.Value));
            }
        }
    }

    private void ProcessConsumeContainerError(PlayFabError error)
    {
        PlayerParcelsKeeper.SetWaitingParcel(false);
        if (this.gameObject == null || this.gameObject.activeInHierarchy == false)
        {
            return;
        }
        MainController.ShowConfirmPopup(StringKey.FAILED_TO_OPEN_PARCEL_TITLE, StringKey.FAILED_TO_OPEN_PARCEL_DESCRIPTION).AddCloseActions(this.Close);
        AccountManager.ProcessError(error, null, () => { });
    }

    /// <summary>
    /// Collects one converted item. When the counter reaches zero, it shows the rewards if the
    /// panel still exists; otherwise it hands the models to
    /// InventoryManager.ShowRewardsFromFailedParcel. In both cases it reports the totals to
    /// AppsFlyer and posts a parcel_opened PlayFab event.
    /// </summary>
    private void ProcessConsumingItem(ParcelOpenedModel _itemAdded)
    {
        this.openedModels.Add(_itemAdded);
        this.itemsInCurrentContainer--;
        if (this.itemsInCurrentContainer <= 0 && this != null && this.gameObject != null)
        {
            StartCoroutine(this.ShowRewards(this.openedModels, this.CheckToShowOpenNextParcelButton));
            this.stateIndex = ParcelOpenState.ParcelItemsAdded;
            this.SetParcelState(this.stateIndex);
            this.SetParcelForegroundState(this.stateIndex);
            // Totals per type. For example, coin items of 100 and 50 plus one gem item of 5 give
            // cashReceived 150 and gemsReceived 5.
            int cashReceived = StatsReceivedSum(this.openedModels, ParcelOpenedModelType.Coins);
            int gemsReceived = StatsReceivedSum(this.openedModels, ParcelOpenedModelType.Gems);
            int eSportsTicketsReceived = StatsReceivedSum(this.openedModels, ParcelOpenedModelType.Tickets);
            int charactersReceived = StatsReceivedSum(this.openedModels, ParcelOpenedModelType.Characters);

            AppsFlyerService.ProgressionParcelOpen(cashReceived, gemsReceived, eSportsTicketsReceived, charactersReceived);

            string key = "parcel_opened";
            var eventAttributes = new Dictionary<string, object>
            {
                { "ParcelType", this.modelProcessedId },
                { "CashReceived", cashReceived },
                { "GemsReceived", gemsReceived },
                { "eSportsTicketsReceived", eSportsTicketsReceived },
                { "CharactersReceived", charactersReceived }
            };
            PlayfabWrapper.PostCustomEvent(key, eventAttributes, (data) => { Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted"); }, (error) => { Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error == null ? "error is null" : error.ErrorMessage); });
        }
        else if (itemsInCurrentContainer <= 0)
        {
            InventoryManager.ShowRewardsFromFailedParcel(openedModels);
            int cashReceived = StatsReceivedSum(this.openedModels, ParcelOpenedModelType.Coins);
            int gemsReceived = StatsReceivedSum(this.openedModels, ParcelOpenedModelType.Gems);
            int eSportsTicketsReceived = StatsReceivedSum(this.openedModels, ParcelOpenedModelType.Tickets);
            int charactersReceived = StatsReceivedSum(this.openedModels, ParcelOpenedModelType.Characters);

            AppsFlyerService.ProgressionParcelOpen(cashReceived, gemsReceived, eSportsTicketsReceived, charactersReceived);

            string key = "parcel_opened";
            var eventAttributes = new Dictionary<string, object>
            {
                { "ParcelType", this.modelProcessedId },
                { "CashReceived", cashReceived },
                { "GemsReceived", gemsReceived },
                { "eSportsTicketsReceived", eSportsTicketsReceived },
                { "CharactersReceived", charactersReceived }
            };
            PlayfabWrapper.PostCustomEvent(key, eventAttributes, (data) => { Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted"); }, (error) => { Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error == null ? "error is null" : error.ErrorMessage); });
        }
    }

    /// <summary>
    /// Grants the two tutorial characters and Cash(0, 5) locally, removes every tutorial container,
    /// and shows a fixed three-item reward list. modelToShow is cleared, and openedCallback runs
    /// when the display finishes.
    /// </summary>
    public void ShowTutorialRewards(Callbacks.EmptyCallback openedCallback)
    {
        this.modelToShow = null;
        PlayerData.Instance.DataModel.Characters.OpenCharacter("AARAV_BARISTA", false);
        PlayerData.Instance.DataModel.Characters.OpenCharacter("SCIENTIST", false);
        PlayerData.Instance.DataModel.AddCash(new Cash(0, 5), AddRewardReason.Tutorial);
        PlayerData.Instance.DataModel.Parcels.RemoveAll("CONTAINER_TUTORIAL");

        // The first character is marked as not first-open, so ShowRewards counts it as a
        // duplicate. TECHNICAL rarity has no colour case and is tinted white.
        StartCoroutine(this.ShowRewards(new List<ParcelOpenedModel>()
        {
            new ParcelOpenedModel(){Amount = 1, CharacterId = "AARAV_BARISTA", Rarity = ActorRarity.Basic, Type = ParcelOpenedModelType.Characters, FirstOpenCharacter = false },
            new ParcelOpenedModel(){Amount = 1, CharacterId = "SCIENTIST", Rarity = ActorRarity.LowKey, Type = ParcelOpenedModelType.Characters, FirstOpenCharacter = true },
            new ParcelOpenedModel(){Amount = 5, Rarity = ActorRarity.TECHNICAL, Type = ParcelOpenedModelType.Gems, FirstOpenCharacter = true }
        }, openedCallback));

    }

    /// <summary>
    /// Clears the waiting flag, waits one frame and disables the open button. For the first three
    /// models at most, it tints both effect views, fills stage two's item slots and tallies
    /// characters that were not newly opened. It then waits eight seconds, shows the duplicate
    /// panels and runs openedCallback; with no models, the callback runs after the single frame.
    /// </summary>
    private IEnumerator ShowRewards(List<ParcelOpenedModel> _openedModels, Callbacks.EmptyCallback openedCallback)
    {
        PlayerParcelsKeeper.SetWaitingParcel(false);
        yield return 0;

        this.openParcelButton.interactable = false;

        if (_openedModels != null && _openedModels.Count > 0)
        {
            Dictionary<string, int> characterDublicates = new Dictionary<string, int>();
            for (int i = 0; i < _openedModels.Count; i++)
            {
                // RewardsFxView has exactly three slots, so models past index 2 are neither shown
                // nor counted as duplicates.
                if (i > 2)
                {
                    continue;
                }
                var model = _openedModels[i];
                Color parcelColor = ColorOnActorRarity(model.Rarity);

                this.gachaStage2.RewardsFx.SetColor(i, parcelColor);

                if (currentGachBox != null)
                {
                    this.currentGachBox.RewardsFx.SetColor(i, parcelColor);
                }

                this.gachaStage2.InitRewardItem(i, model);

                // Example: two repeat copies of one character give characterDublicates[id] = 2,
                // which produces one panel showing count 2.
                if (model.Type == ParcelOpenedModelType.Characters && model.FirstOpenCharacter == false)
                {
                    if (characterDublicates.ContainsKey(model.CharacterId))
                    {
                        characterDublicates[model.CharacterId]++;
                    }
                    else
                    {
                        characterDublicates[model.CharacterId] = 1;
                    }
                }
            }

            yield return new WaitForSeconds(8);
            ShowCharactersDuvlication(characterDublicates);
        }

        if (openedCallback != null)
        {
            openedCallback();
        }
    }

    /// <summary>
    /// Decides from the player's saved parcels, not from parcelsToProcess, whether to offer the
    /// next parcel.
    /// </summary>
    private void CheckToShowOpenNextParcelButton()
    {
        if (PlayerData.Instance.DataModel.Parcels.Count > 0)
        {
            this.nextParcelGameobj.SetActive(true);
        }
        else
        {
            this.nextParcelGameobj.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the duplicate panels one after another. Each call takes one key, removes it and
    /// re-enters from that panel's close action with the smaller dictionary until it is empty. Each
    /// call gets a fresh enumerator, so none is reused after Remove.
    /// </summary>
    private void ShowCharactersDuvlication(Dictionary<string, int> characterDublicates)
    {
        if (characterDublicates == null || characterDublicates.Count == 0)
        {
            return;
        }
        var keysEnumerator = characterDublicates.Keys.GetEnumerator();
        if (!keysEnumerator.MoveNext())
        {
            return;
        }
        string currentKey = keysEnumerator.Current;
        int count = characterDublicates[currentKey];
        characterDublicates.Remove(currentKey);
        var charModel = InventoryManager.GetCharacterById(currentKey);
        ScreenController.Instance.Show<ActorDublicatePanel>(false)
            .Init(charModel, count)
            .AddCloseActions(() => this.ShowCharactersDuvlication(characterDublicates));
    }

    public void OnNextPurcelClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // Takes the next queued parcel first and falls back to the first saved parcel.
        ParcelModel model = this.GetFirstFromParcelsToProcess() ?? PlayerData.Instance.DataModel.Parcels.GetFirst();
        this.Init(model, this.onClose, this.onbackButtonClose);
    }

    /// <summary>
    /// Sums Amount over the models of the given type; returns zero when none match.
    /// </summary>
    private static int StatsReceivedSum(List<ParcelOpenedModel> openedModels, ParcelOpenedModelType type)
    {
        int val = 0;

        foreach (var model in openedModels)
        {
            if (model.Type == type)
            {
                val += model.Amount;
            }
        }

        return val;
    }

    /// <summary>
    /// Rarities without a case, such as TECHNICAL, get white.
    /// </summary>
    public static Color ColorOnActorRarity(ActorRarity _rarity)
    {
        switch (_rarity)
        {
            case ActorRarity.Basic:
                return Basic_COLOR;
            case ActorRarity.Boujee:
                return Boujee_COLOR;
            case ActorRarity.GOAT:
                return GOAT_COLOR;
            case ActorRarity.LowKey:
                return LowKey_COLOR;
            default:
                return Color.white;
        }
    }

    protected override void OnChangeOrientation(Orientation newOrientation)
    {
        base.OnChangeOrientation(newOrientation);
        this.foreground.ChangeOrientation(newOrientation);
    }

    private GachaBoxView LoadGachaBox(ParcelModel parcelModel)
    {
        // Finds the parcel's config by container name to get its gacha prefab, then instantiates
        // the prefab under gachaContainer without keeping world position. Returns null when no
        // prefab is found.
        var parcelConfig = Singleton<SettingsProvider>.Instance.ParcelsConfig.GetConfig(parcelModel.ContainerName);
        var gachaBox = ResourcesManager.GetGacha(parcelConfig.GachaName);
        if (gachaBox != null)
        {
            var gacha = Instantiate(gachaBox, gachaContainer.transform, false);
            return gacha.GetComponent<GachaBoxView>();
        }
        return null;
    }
}
