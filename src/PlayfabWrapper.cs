/*
 * Thin static layer over PlayFabClientAPI. Each method builds one request from its arguments and
 * hands the caller's callbacks to the client API, so the results arrive later and asynchronously.
 * A null error callback is replaced by LogError. The two leaderboard calls instead send both
 * outcomes through a Callbacks object. UseRedeem reads a JSON reply from a cloud function and
 * splits it three ways. GetTime is the only call that retries, and it sends the request again at
 * once after each failure.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// The game's calls to the PlayFab client API. A missing error callback logs the error.
/// </summary>
public static class PlayfabWrapper
{
    /// <summary>
    /// Name of the cloud function that UseRedeem runs on the server.
    /// </summary>
    private const string USE_REDEEM_FUNCTION = "useRedeem";

    public static PlayFabError NoInternetError
    {
        // A new error object is built here on each read, not returned by PlayFab, with
        // ServiceUnavailable as its code.
        get { return new PlayFabError { Error = PlayFabErrorCode.ServiceUnavailable, ErrorMessage = "no internet connection" }; }
    }

    public static bool IsClientLoggedIn()
    {
        return PlayFabClientAPI.IsClientLoggedIn();
    }

    /// <summary>
    /// Asks the server time, the cheapest call, to see whether the server answers.
    /// </summary>
    public static void CheckConnection(Action _onOk, Action<PlayFabError> _onFail)
    {
        // The time in the reply is dropped, so _onOk only learns that the call succeeded.
        PlayFabClientAPI.GetTime(new GetTimeRequest(), _result => _onOk(), _onFail ?? LogError);
    }

    public static void ClientGetTitleData(List<string> _keys, Action<GetTitleDataResult> _onOk, Action<PlayFabError> _onFail = null)
    {
        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest { Keys = _keys }, _onOk, _onFail ?? LogError);
    }

    public static void ConsumeContainer(string _itemInstanceId, string _catalog, Action<UnlockContainerItemResult> _onOk, Action<PlayFabError> _onFail)
    {
        PlayFabClientAPI.UnlockContainerInstance(new UnlockContainerInstanceRequest { ContainerItemInstanceId = _itemInstanceId, CatalogVersion = _catalog }, _onOk, _onFail ?? LogError);
    }

    public static void GetLeaderboardAroundPlayer(string _statisticName, string _playFabId, Callbacks.GetLeaderboardAroundPlayerResultCallback _callbacks)
    {
        // With MaxResultsCount set to 1, the reply holds only the given player's own entry.
        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest { StatisticName = _statisticName, PlayFabId = _playFabId, MaxResultsCount = 1 };
        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, _callbacks.OnSuccess, _error => _callbacks.OnError(_error));
    }

    /// <summary>
    /// The top of the board, LEADERBOARD_ELEMENTS entries from the first place.
    /// </summary>
    public static void GetLeaderboardRequest(string _statisticName, Callbacks.GetLeaderboardResultCallback _callbacks)
    {
        GetLeaderboardRequest request = new GetLeaderboardRequest { StatisticName = _statisticName, StartPosition = 0, MaxResultsCount = PublicVariables.LEADERBOARD_ELEMENTS };
        PlayFabClientAPI.GetLeaderboard(request, _callbacks.OnSuccess, _error => _callbacks.OnError(_error));
    }

    public static void GetStore(string _storeId, Action<GetStoreItemsResult> _onOk, Action<PlayFabError> _onFail = null)
    {
        PlayFabClientAPI.GetStoreItems(new GetStoreItemsRequest { StoreId = _storeId }, _onOk, _onFail ?? LogError);
    }

    /// <summary>
    /// The server time (UTC); a failed request is sent again up to _retry more times.
    /// </summary>
    public static void GetTime(int _retry, Action<GetTimeResult> _onOk, Action<PlayFabError> _onFail = null)
    {
        // Each failure calls GetTime again with one retry fewer and no delay between attempts. For
        // example, _retry 2 gives up to three requests, and only the last failure reaches _onFail.
        PlayFabClientAPI.GetTime(new GetTimeRequest(), _onOk, _error =>
        {
            if (_retry > 0)
            {
                GetTime(_retry - 1, _onOk, _onFail);
            }
            else
            {
                (_onFail ?? LogError)(_error);
            }
        });
    }

    public static void PostCustomEvent(string _eventName, Dictionary<string, object> _body, Action<WriteEventResponse> _onOk = null, Action<PlayFabError> _onFail = null)
    {
        WriteClientPlayerEventRequest request = new WriteClientPlayerEventRequest { EventName = _eventName, Body = _body };
        // A null _onOk becomes a no-op, so the client API always gets a success callback.
        PlayFabClientAPI.WritePlayerEvent(request, _onOk ?? (_response => { }), _onFail ?? LogError);
    }

    public static void PostLeaderboardData(List<StatisticUpdate> _statistics, Action<UpdatePlayerStatisticsResult> _onOk, Action<PlayFabError> _onFail)
    {
        UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest { Statistics = _statistics };
        // As in PostCustomEvent, a null success callback is replaced by a no-op.
        PlayFabClientAPI.UpdatePlayerStatistics(request, _onOk ?? (_result => { }), _onFail ?? LogError);
    }

    public static void SetPlayerName(string _name, Action<UpdateUserTitleDisplayNameResult> _onOk, Action<PlayFabError> _onFail)
    {
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = _name }, _onOk, _onFail ?? LogError);
    }

    /// <summary>
    /// The server's redeem function answers with the codes known under _code: "added" goes to
    /// _onAdded, "noSuchRedeem" to _onNotFound, anything else to _onFail.
    /// </summary>
    public static void UseRedeem(string _code, Action<UseRedeemCodeResponce> _onAdded, Action _onNotFound, Action<PlayFabError> _onFail)
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = USE_REDEEM_FUNCTION,
            FunctionParameter = new Dictionary<string, object> { { "code", _code } }
        };
        // Failures of the call itself go straight to _onFail; this lambda handles only replies
        // that arrived.
        PlayFabClientAPI.ExecuteCloudScript(request, _result =>
        {
            UseRedeemCodeResponce responce = null;
            // A script error or an empty FunctionResult leaves responce null, which falls through
            // to the failure branch.
            if (_result.Error == null && _result.FunctionResult != null)
            {
                responce = JsonUtility.FromJson<UseRedeemCodeResponce>(_result.FunctionResult.ToString());
            }

            if (responce != null && responce.type == PublicVariables.PLAYFAB_USE_REDEEM_RESPONCE_TYPE_ADDED)
            {
                _onAdded(responce);
            }
            else if (responce != null && responce.type == PublicVariables.PLAYFAB_USE_REDEEM_RESPONCE_TYPE_NO_SUCH_REDEEM)
            {
                _onNotFound();
            }
            else
            {
                // The script's error message is kept when there is one; otherwise a generic text
                // is sent with the code Unknown.
                string message = _result.Error != null ? _result.Error.Message : "redeem failed";
                _onFail(new PlayFabError { Error = PlayFabErrorCode.Unknown, ErrorMessage = message });
            }
        }, _onFail);
    }

    private static void LogError(PlayFabError _error)
    {
        // A null error logs an empty message instead of throwing.
        Logger.Log(LogMode.Error, LoggerLogType.Playfab, "playfab call failed ", _error == null ? string.Empty : _error.ErrorMessage);
    }
}
