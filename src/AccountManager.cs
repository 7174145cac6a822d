/*
 * Wraps the PlayFab client API for one player. The two login paths store the player's id in a
 * static field, and the Google path also keeps the returned account info, which the linked-account
 * checks read. SaveVirtualCurrencyToServer reads the inventory's balances, then adds or subtracts
 * the difference for CO and then for GE. Only one such sync runs at a time, and the newest balance
 * asked for in the meantime is sent when it ends. When no failure callback is given, most calls
 * fall back to LogError.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Scripts.Extensions;

/// <summary>
/// The player's PlayFab account: login, user data, inventory, virtual currency and linked accounts.
/// </summary>
public class AccountManager
{
    /// <summary>
    /// Server currency codes; CO is also the currency of the free container purchase in
    /// AddContainer.
    /// </summary>
    private const string COINS_CURRENCY = "CO";
    private const string GEMS_CURRENCY = "GE";
    private const string RSS_THEATRE_KEY = "RSSTheater";

    /// <summary>
    /// Static so that the static PlayFabId can read it; it stays empty until a login or
    /// SetupAccountInfo with non-null info sets it.
    /// </summary>
    private static string playFabId = string.Empty;

    /// <summary>
    /// Null until SetupAccountInfo gets info, so both linked-account checks return false before
    /// then.
    /// </summary>
    private UserAccountInfo accountInfo;

    /// <summary>
    /// Set for the whole time from reading the inventory until EndCashSync, so calls made in
    /// between only record pendingCash.
    /// </summary>
    private bool cashSyncRunning;

    /// <summary>
    /// The newest balance asked for while a sync was running; it is sent when that sync ends.
    /// </summary>
    private Cash pendingCash;

    public static event Action OnLoadLocalAccount;
    public static event Action OnLoadRemoteAccount;

    public static bool UserLogedIn
    {
        get { return PlayFabClientAPI.IsClientLoggedIn(); }
    }

    public static string PlayFabId
    {
        get { return playFabId; }
    }

    public string DisplayName { get; set; }

    /// <summary>
    /// Logs the error. A lost session is dropped, so the next login starts a new one. A server that
    /// does not answer leads to _onRetry when given, any other error to _onCancel.
    /// </summary>
    public static void ProcessError(PlayFabError _error, Callbacks.EmptyCallback _onRetry, Callbacks.EmptyCallback _onCancel)
    {
        LogError(_error);
        if (_error != null && _error.Error == PlayFabErrorCode.NotAuthenticated)
        {
            PlayFabClientAPI.ForgetClientCredentials();
        }

        // A null error, or a ServiceUnavailable error with no retry callback, goes to _onCancel;
        // with neither callback given, only the log happens.
        if (_onRetry != null && _error != null && _error.Error == PlayFabErrorCode.ServiceUnavailable)
        {
            _onRetry();
        }
        else if (_onCancel != null)
        {
            _onCancel();
        }
    }

    /// <summary>
    /// Buys the container for nothing, so that it lands in the player's inventory.
    /// </summary>
    public static void AddContainer(string _containerName, string _catalog, Action<string> _onOk, Action<PlayFabError> _onFail)
    {
        // Price 0 in CO makes the purchase free; _onOk receives the container name rather than the
        // purchase result.
        PurchaseItemRequest request = new PurchaseItemRequest { ItemId = _containerName, CatalogVersion = _catalog, VirtualCurrency = COINS_CURRENCY, Price = 0 };
        PlayFabClientAPI.PurchaseItem(request, _result => _onOk(_containerName), _onFail ?? LogError);
    }

    public static void ConsumeContainer(string _itemInstanceId, string _catalog, Action<UnlockContainerItemResult> _onOk, Action<PlayFabError> _onFail)
    {
        PlayfabWrapper.ConsumeContainer(_itemInstanceId, _catalog, _onOk, _onFail);
    }

    public static void ConsumeItem(ItemInstance _item, Action<ItemInstance> _onOk, Action<PlayFabError> _onFail)
    {
        // Consumes exactly one use per call; _onOk receives the instance that was passed in, whose
        // counts are not refreshed from the result.
        ConsumeItemRequest request = new ConsumeItemRequest { ItemInstanceId = _item.ItemInstanceId, ConsumeCount = 1 };
        PlayFabClientAPI.ConsumeItem(request, _result => _onOk(_item), _onFail ?? LogError);
    }

    public static void GetUserInventory(Action<GetUserInventoryResult> _onOk, Action<PlayFabError> _onFail = null)
    {
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), _onOk, _onFail ?? LogError);
    }

    public static void LoadRssTheatre(Action<GetTitleDataResult> _onOk, Action<PlayFabError> _onFail = null)
    {
        PlayfabWrapper.ClientGetTitleData(new List<string> { RSS_THEATRE_KEY }, _onOk, _onFail);
    }

    public bool AccountLinkedWithGameCenter()
    {
        return accountInfo != null && accountInfo.GameCenterInfo != null && !string.IsNullOrEmpty(accountInfo.GameCenterInfo.GameCenterId);
    }

    public bool AccountLinkedWithGoogle()
    {
        return accountInfo != null && accountInfo.GoogleInfo != null;
    }

    public string GetLinkedGameCenterId()
    {
        return AccountLinkedWithGameCenter() ? accountInfo.GameCenterInfo.GameCenterId : string.Empty;
    }

    public string GetLinkedGoogleEmail()
    {
        return AccountLinkedWithGoogle() ? accountInfo.GoogleInfo.GoogleEmail : string.Empty;
    }

    public void LinkWithGoogle(string _authCode, Action _onOk, Action<PlayFabError> _onFail)
    {
        PlayFabClientAPI.LinkGoogleAccount(new LinkGoogleAccountRequest { ServerAuthCode = _authCode }, _result => _onOk(), _onFail ?? LogError);
    }

    /// <summary>
    /// Switches to the account linked with Google and replaces the local progress with its saved data.
    /// </summary>
    public void LoginWithGoogle(string _authCode, Action<LoginResult> _onOk, Action<PlayFabError> _onFail)
    {
        // CreateAccount false makes the login fail rather than create an account when no account
        // is linked to this Google code; the info parameters ask for the account info that
        // SetupAccountInfo stores.
        LoginWithGoogleAccountRequest request = new LoginWithGoogleAccountRequest { ServerAuthCode = _authCode, CreateAccount = false, InfoRequestParameters = AccountInfoParameters() };
        PlayFabClientAPI.LoginWithGoogleAccount(request, _result =>
        {
            playFabId = _result.PlayFabId;
            // A result without a payload clears accountInfo to null and leaves DisplayName
            // unchanged.
            SetupAccountInfo(_result.InfoResultPayload != null ? _result.InfoResultPayload.AccountInfo : null);
            // Remote progress is loaded before _onOk runs.
            PlayerData.Instance.LoadUserRemoteDataAndSave(true);
            _onOk(_result);
        }, _onFail ?? LogError);
    }

    public void UnlinkFromGoogle(Action _onOk, Action<PlayFabError> _onFail)
    {
        PlayFabClientAPI.UnlinkGoogleAccount(new UnlinkGoogleAccountRequest(), _result => _onOk(), _onFail ?? LogError);
    }

    public void LocalAccountLoaded()
    {
        OnLoadLocalAccount.SafeInvoke();
    }

    public void RemoteAccountLoaded()
    {
        OnLoadRemoteAccount.SafeInvoke();
    }

    /// <summary>
    /// Logs in with the player's own id, creating the account on the first login.
    /// </summary>
    public void CustomClientLogin(string _accessToken, Action<LoginResult> _onOk, Action<PlayFabError> _onFail)
    {
        // Only the id is stored here; the requested account info reaches the caller solely through
        // the result passed to _onOk.
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest { CustomId = _accessToken, CreateAccount = true, InfoRequestParameters = AccountInfoParameters() };
        PlayFabClientAPI.LoginWithCustomID(request, _result =>
        {
            playFabId = _result.PlayFabId;
            _onOk(_result);
        }, _onFail ?? LogError);
    }

    public void GetAccountInfo(Action<GetAccountInfoResult> _onOk, Action<PlayFabError> _onFail)
    {
        PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), _onOk, _onFail ?? LogError);
    }

    public void GetCurrentUserData(Action<Dictionary<string, UserDataRecord>> _onOk, Action<PlayFabError> _onFail = null)
    {
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), _result => _onOk(_result.Data), _onFail ?? LogError);
    }

    /// <summary>
    /// Makes the server balances of CO and GE equal to the player's coins and gems.
    /// </summary>
    public void SaveVirtualCurrencyToServer(Cash _cash, Action _onOk, Action<PlayFabError> _onFail)
    {
        // A call during a running sync drops its own callbacks, and a later call overwrites an
        // earlier pending one, so only the newest balance is sent.
        if (cashSyncRunning)
        {
            pendingCash = _cash;
            return;
        }

        cashSyncRunning = true;
        // The sync is ended before the failure is reported, so a pending balance is still sent
        // after an error.
        Action<PlayFabError> onFail = _error =>
        {
            EndCashSync();
            (_onFail ?? LogError)(_error);
        };
        GetUserInventory(_inventory =>
        {
            // Both deltas come from one inventory snapshot: server CO 120 with Coins 150 gives
            // +30, an add; Coins 100 gives -20, a subtract of 20. Gems change only after coins
            // succeed, so a gems failure leaves coins already changed.
            ChangeCurrency(COINS_CURRENCY, _cash.Coins - GetBalance(_inventory, COINS_CURRENCY), () =>
            {
                ChangeCurrency(GEMS_CURRENCY, _cash.Gems - GetBalance(_inventory, GEMS_CURRENCY), () =>
                {
                    EndCashSync();
                    if (_onOk != null)
                    {
                        _onOk();
                    }
                }, onFail);
            }, onFail);
        }, onFail);
    }

    public void SetUserData(Dictionary<string, string> _data, Action<PlayFabError> _onFail)
    {
        // Success is not reported to the caller; only failures are.
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = _data }, _result => { }, _onFail ?? LogError);
    }

    public void SetupAccountInfo(UserAccountInfo _info)
    {
        accountInfo = _info;
        if (_info != null)
        {
            // playFabId and DisplayName change only for non-null info; DisplayName becomes null
            // when there is no TitleInfo.
            playFabId = _info.PlayFabId;
            DisplayName = _info.TitleInfo != null ? _info.TitleInfo.DisplayName : null;
        }
    }

    private void EndCashSync()
    {
        // The flag is cleared before the replay; otherwise the replayed call would just be stored
        // as pending again.
        cashSyncRunning = false;
        if (pendingCash != null)
        {
            Cash cash = pendingCash;
            pendingCash = null;
            // The replay has no callbacks, so its failure is only logged through LogError.
            SaveVirtualCurrencyToServer(cash, null, null);
        }
    }

    private static void ChangeCurrency(string _currency, int _delta, Action _onOk, Action<PlayFabError> _onFail)
    {
        if (_delta > 0)
        {
            PlayFabClientAPI.AddUserVirtualCurrency(new AddUserVirtualCurrencyRequest { VirtualCurrency = _currency, Amount = _delta }, _result => _onOk(), _onFail);
        }
        else if (_delta < 0)
        {
            PlayFabClientAPI.SubtractUserVirtualCurrency(new SubtractUserVirtualCurrencyRequest { VirtualCurrency = _currency, Amount = -_delta }, _result => _onOk(), _onFail);
        }
        else
        {
            // A zero delta calls _onOk at once, with no server call.
            _onOk();
        }
    }

    private static int GetBalance(GetUserInventoryResult _inventory, string _currency)
    {
        int balance;
        // A missing currency, or a missing currency dictionary, counts as a balance of 0.
        return _inventory.VirtualCurrency != null && _inventory.VirtualCurrency.TryGetValue(_currency, out balance) ? balance : 0;
    }

    private static GetPlayerCombinedInfoRequestParams AccountInfoParameters()
    {
        return new GetPlayerCombinedInfoRequestParams { GetUserAccountInfo = true };
    }

    private static void LogError(PlayFabError _error)
    {
        // A null error logs an empty message.
        Logger.Log(LogMode.Error, LoggerLogType.Playfab, "playfab call failed ", _error == null ? string.Empty : _error.ErrorMessage);
    }
}
