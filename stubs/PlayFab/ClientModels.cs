// Stand-in for the PlayFab Unity SDK (the game's server): the client request and result models of the calls the game makes.
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    // Accounts and login
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserAccountInfo;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
    }

    public class LoginWithCustomIDRequest : PlayFabRequestCommon
    {
        public string CustomId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class LoginWithGoogleAccountRequest : PlayFabRequestCommon
    {
        public string ServerAuthCode;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    /// <summary>
    /// The SDK's login result also carries a session ticket and an entity token, which this stub
    /// leaves out.
    /// </summary>
    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class LinkGoogleAccountRequest : PlayFabRequestCommon
    {
        public string ServerAuthCode;
    }

    public class LinkGoogleAccountResult : PlayFabResultCommon { }
    public class UnlinkGoogleAccountRequest : PlayFabRequestCommon { }
    public class UnlinkGoogleAccountResult : PlayFabResultCommon { }
    public class GetAccountInfoRequest : PlayFabRequestCommon { }

    public class GetAccountInfoResult : PlayFabResultCommon
    {
        public UserAccountInfo AccountInfo;
    }

    public class UserAccountInfo
    {
        public string PlayFabId;
        public UserTitleInfo TitleInfo;
        public UserGoogleInfo GoogleInfo;
        public UserGameCenterInfo GameCenterInfo;
    }

    public class UserTitleInfo
    {
        public string DisplayName;
    }

    public class UserGoogleInfo
    {
        public string GoogleEmail;
    }

    /// <summary>No call links Game Center here, so the stand-in never fills it.</summary>
    public class UserGameCenterInfo
    {
        public string GameCenterId;
    }

    public class UpdateUserTitleDisplayNameRequest : PlayFabRequestCommon
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult : PlayFabResultCommon
    {
        public string DisplayName;
    }

    // Title and user data
    public class GetTitleDataRequest : PlayFabRequestCommon
    {
        public List<string> Keys;
    }

    public class GetTitleDataResult : PlayFabResultCommon
    {
        public Dictionary<string, string> Data;
    }

    public class UserDataRecord
    {
        public string Value;
        public DateTime LastUpdated;
    }

    /// <summary>
    /// Empty in this stub, so every key comes back; the SDK's request can also name Keys to fetch
    /// or another player's PlayFabId.
    /// </summary>
    public class GetUserDataRequest : PlayFabRequestCommon { }

    public class GetUserDataResult : PlayFabResultCommon
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserDataRequest : PlayFabRequestCommon
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult : PlayFabResultCommon { }

    // Stores, inventory and virtual currency
    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public string ItemClass;
        public string CatalogVersion;
        public string DisplayName;
        public int? RemainingUses;
    }

    /// <summary>
    /// Holds only CustomData in this stub, while the SDK's store item also names its ItemId and its
    /// prices.
    /// </summary>
    public class StoreItem
    {
        public object CustomData;
    }

    public class GetStoreItemsRequest : PlayFabRequestCommon
    {
        public string StoreId;
    }

    public class GetStoreItemsResult : PlayFabResultCommon
    {
        public List<StoreItem> Store;
    }

    public class GetUserInventoryRequest : PlayFabRequestCommon { }

    public class GetUserInventoryResult : PlayFabResultCommon
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }

    public class PurchaseItemRequest : PlayFabRequestCommon
    {
        public string ItemId;
        public string CatalogVersion;
        public string VirtualCurrency;
        public int Price;
    }

    /// <summary>
    /// Empty in this stub; the SDK's result lists the purchased Items.
    /// </summary>
    public class PurchaseItemResult : PlayFabResultCommon { }

    public class ConsumeItemRequest : PlayFabRequestCommon
    {
        public string ItemInstanceId;
        public int ConsumeCount;
    }

    /// <summary>
    /// Empty in this stub; the SDK's result reports the item instance ID and its RemainingUses.
    /// </summary>
    public class ConsumeItemResult : PlayFabResultCommon { }

    public class UnlockContainerInstanceRequest : PlayFabRequestCommon
    {
        public string ContainerItemInstanceId;
        public string CatalogVersion;
    }

    public class UnlockContainerItemResult : PlayFabResultCommon
    {
        public List<ItemInstance> GrantedItems;
        public Dictionary<string, uint> VirtualCurrency;
    }

    public class AddUserVirtualCurrencyRequest : PlayFabRequestCommon
    {
        public string VirtualCurrency;
        public int Amount;
    }

    public class SubtractUserVirtualCurrencyRequest : PlayFabRequestCommon
    {
        public string VirtualCurrency;
        public int Amount;
    }

    /// <summary>
    /// Empty in this stub; the SDK's result reports the currency, the new Balance and the
    /// BalanceChange.
    /// </summary>
    public class ModifyUserVirtualCurrencyResult : PlayFabResultCommon { }

    // Statistics and leaderboards
    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest : PlayFabRequestCommon
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult : PlayFabResultCommon { }

    public class PlayerLeaderboardEntry
    {
        public string DisplayName;
        public string PlayFabId;
        public int Position;
        public int StatValue;
    }

    public class GetLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetLeaderboardAroundPlayerRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public string PlayFabId;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardAroundPlayerResult : PlayFabResultCommon
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    // Events, time and cloud script
    public class WriteClientPlayerEventRequest : PlayFabRequestCommon
    {
        public string EventName;
        public Dictionary<string, object> Body;
    }

    public class WriteEventResponse : PlayFabResultCommon { }
    public class GetTimeRequest : PlayFabRequestCommon { }

    public class GetTimeResult : PlayFabResultCommon
    {
        public DateTime Time;
    }

    public class ExecuteCloudScriptRequest : PlayFabRequestCommon
    {
        public string FunctionName;
        public object FunctionParameter;
    }

    public class ScriptExecutionError
    {
        public string Message;
    }

    public class ExecuteCloudScriptResult : PlayFabResultCommon
    {
        public object FunctionResult;
        public ScriptExecutionError Error;
    }
}
