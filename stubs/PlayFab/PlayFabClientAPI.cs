// Stand-in for the PlayFab Unity SDK (the game's server): the client calls the game makes, answered in-process from
// the stand-in's saved state and its data files, one engine frame later, as the SDK answers after its web request.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.SharedModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        private const int MaxUserDataKeysPerCall = 10;
        private const int MaxEventsKept = 500;

        public static bool IsClientLoggedIn()
        {
            return PlayFabStandIn.SessionPlayFabId != null;
        }

        public static void ForgetClientCredentials()
        {
            PlayFabStandIn.SessionPlayFabId = null;
        }

        // ---- Login, linked Google account, display name ----

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // No title ID is asked for here, while the SDK throws a PlayFabException at once when
            // neither the request nor the settings carry one.
            Answer("LoginWithCustomID", request, resultCallback, errorCallback, false, (player, r) =>
            {
                string customId = Required(r.CustomId, "CustomId");
                return Login(p => p.CustomId == customId, p => p.CustomId = customId, r.CreateAccount, r.InfoRequestParameters);
            });
        }

        public static void LoginWithGoogleAccount(LoginWithGoogleAccountRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("LoginWithGoogleAccount", request, resultCallback, errorCallback, false, (player, r) =>
            {
                string googleId = GoogleId(r.ServerAuthCode);
                return Login(p => p.GoogleId == googleId, p => p.GoogleId = googleId, r.CreateAccount, r.InfoRequestParameters);
            });
        }

        public static void LinkGoogleAccount(LinkGoogleAccountRequest request, Action<LinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("LinkGoogleAccount", request, resultCallback, errorCallback, true, (player, r) =>
            {
                string googleId = GoogleId(r.ServerAuthCode);
                if (player.GoogleId != googleId)
                {
                    if (player.GoogleId != null)
                    {
                        throw new PlayFabFailure(PlayFabErrorCode.AccountAlreadyLinked, "This player is already linked to another Google account");
                    }
                    if (PlayFabStandIn.State.Players.Values.Any(p => p.GoogleId == googleId))
                    {
                        throw new PlayFabFailure(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "That Google account is already linked to another player");
                    }
                    player.GoogleId = googleId;
                    PlayFabStandIn.Dirty = true;
                }
                return new LinkGoogleAccountResult();
            });
        }

        public static void UnlinkGoogleAccount(UnlinkGoogleAccountRequest request, Action<UnlinkGoogleAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("UnlinkGoogleAccount", request, resultCallback, errorCallback, true, (player, r) =>
            {
                if (player.GoogleId == null)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.AccountNotLinked, "No Google account is linked to this player");
                }
                player.GoogleId = null;
                PlayFabStandIn.Dirty = true;
                return new UnlinkGoogleAccountResult();
            });
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetAccountInfo", request, resultCallback, errorCallback, true, (player, r) =>
                new GetAccountInfoResult { AccountInfo = AccountInfo(player) });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("UpdateUserTitleDisplayName", request, resultCallback, errorCallback, true, (player, r) =>
            {
                string name = r.DisplayName == null ? "" : r.DisplayName.Trim();
                if (name.Length < 3 || name.Length > 25)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters");
                }
                if (PlayFabStandIn.Data.Settings.BlockedNameWords.Any(w => name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    throw new PlayFabFailure(PlayFabErrorCode.ProfaneDisplayName, "The display name contains a blocked word");
                }
                if (PlayFabStandIn.State.Players.Values.Any(p => p != player && string.Equals(p.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new PlayFabFailure(PlayFabErrorCode.NameNotAvailable, "Name not available");
                }
                player.DisplayName = name;
                PlayFabStandIn.Dirty = true;
                return new UpdateUserTitleDisplayNameResult { DisplayName = name };
            });
        }

        // ---- Title data and user data ----

        /// <summary>The title data under the asked keys (all of it for none); unknown keys are left out.</summary>
        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetTitleData", request, resultCallback, errorCallback, true, (player, r) =>
            {
                Dictionary<string, string> all = PlayFabStandIn.Data.TitleData;
                IEnumerable<string> keys = r.Keys == null || r.Keys.Count == 0 ? all.Keys : r.Keys.Distinct().Where(all.ContainsKey);
                return new GetTitleDataResult { Data = keys.ToDictionary(k => k, k => all[k]) };
            });
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetUserData", request, resultCallback, errorCallback, true, (player, r) =>
                new GetUserDataResult { Data = PlayFabStandIn.Copy(player.Data) });
        }

        /// <summary>Stores up to 10 keys per call, each stamped with the UTC time; a null value removes its key.</summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("UpdateUserData", request, resultCallback, errorCallback, true, (player, r) =>
            {
                Dictionary<string, string> values = r.Data ?? new Dictionary<string, string>();
                if (values.Count > MaxUserDataKeysPerCall || values.Keys.Any(string.IsNullOrEmpty))
                {
                    throw new PlayFabFailure(PlayFabErrorCode.InvalidParams, "Data takes 1 to 10 non-empty keys per call");
                }
                DateTime now = DateTime.UtcNow;
                foreach (KeyValuePair<string, string> entry in values)
                {
                    if (entry.Value == null)
                    {
                        player.Data.Remove(entry.Key);
                    }
                    else
                    {
                        player.Data[entry.Key] = new UserDataRecord { Value = entry.Value, LastUpdated = now };
                    }
                }
                PlayFabStandIn.Dirty = true;
                return new UpdateUserDataResult();
            });
        }

        // ---- Store, inventory and virtual currency ----

        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetStoreItems", request, resultCallback, errorCallback, true, (player, r) =>
            {
                StoreFile store = PlayFabStandIn.Data.Stores.Find(s => s.StoreId == r.StoreId);
                if (store == null)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.StoreNotFound, "No store " + r.StoreId);
                }
                return new GetStoreItemsResult { Store = PlayFabStandIn.Copy(store.Store) };
            });
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetUserInventory", request, resultCallback, errorCallback, true, (player, r) =>
                new GetUserInventoryResult { Inventory = PlayFabStandIn.Copy(player.Inventory), VirtualCurrency = Balances(player) });
        }

        /// <summary>
        /// Any logged-in caller may add currency in this stub, while the service refuses this
        /// client call unless the title has enabled it, which it is not by default.
        /// </summary>
        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("AddUserVirtualCurrency", request, resultCallback, errorCallback, true, (player, r) =>
            {
                ChangeBalance(player, r.VirtualCurrency, r.Amount, 1);
                return new ModifyUserVirtualCurrencyResult();
            });
        }

        /// <summary>
        /// Like adding, subtracting is allowed here without the title setting the service requires
        /// for this client call.
        /// </summary>
        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("SubtractUserVirtualCurrency", request, resultCallback, errorCallback, true, (player, r) =>
            {
                ChangeBalance(player, r.VirtualCurrency, r.Amount, -1);
                return new ModifyUserVirtualCurrencyResult();
            });
        }

        /// <summary>Buys a catalog item at its catalog price in the named currency and puts it in the inventory.</summary>
        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("PurchaseItem", request, resultCallback, errorCallback, true, (player, r) =>
            {
                CatalogFile catalog = PlayFabStandIn.Data.FindCatalog(r.CatalogVersion);
                CatalogItem item = FindCatalogItem(catalog, r.ItemId);
                uint price;
                if (r.VirtualCurrency == null || item.VirtualCurrencyPrices == null || !item.VirtualCurrencyPrices.TryGetValue(r.VirtualCurrency, out price))
                {
                    throw new PlayFabFailure(PlayFabErrorCode.WrongVirtualCurrency, r.ItemId + " is not sold for " + r.VirtualCurrency);
                }
                if (r.Price != price)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.WrongPrice, r.ItemId + " costs " + price + " " + r.VirtualCurrency);
                }
                ChangeBalance(player, r.VirtualCurrency, (int)price, -1);
                Grant(player, catalog, item);
                return new PurchaseItemResult();
            });
        }

        public static void ConsumeItem(ConsumeItemRequest request, Action<ConsumeItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("ConsumeItem", request, resultCallback, errorCallback, true, (player, r) =>
            {
                ItemInstance item = player.Inventory.Find(i => i.ItemInstanceId == r.ItemInstanceId);
                if (item == null)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.ItemNotFound, "No item instance " + r.ItemInstanceId);
                }
                if (r.ConsumeCount <= 0)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.InvalidParams, "ConsumeCount must be positive");
                }
                if (item.RemainingUses == null || item.RemainingUses < r.ConsumeCount)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.NoRemainingUses, item.ItemId + " has not that many uses left");
                }
                UseUp(player, item, r.ConsumeCount);
                return new ConsumeItemResult();
            });
        }

        /// <summary>Opens an owned container: it is used up, and its items and currencies go to the player.</summary>
        public static void UnlockContainerInstance(UnlockContainerInstanceRequest request, Action<UnlockContainerItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("UnlockContainerInstance", request, resultCallback, errorCallback, true, (player, r) =>
            {
                ItemInstance container = player.Inventory.Find(i => i.ItemInstanceId == r.ContainerItemInstanceId);
                CatalogFile catalog = PlayFabStandIn.Data.FindCatalog(r.CatalogVersion ?? (container == null ? null : container.CatalogVersion));
                CatalogItem item = container == null || catalog == null ? null : catalog.Catalog.Find(i => i.ItemId == container.ItemId);
                if (item == null || item.Container == null)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.ContainerNotOwned, "The player owns no such container");
                }
                UseUp(player, container, 1);
                IEnumerable<string> rolled = (item.Container.ResultTableContents ?? new List<string>()).Select(table => Roll(catalog, table, 0));
                List<ItemInstance> granted = (item.Container.ItemContents ?? new List<string>()).Concat(rolled)
                    .Select(itemId => PlayFabStandIn.Copy(Grant(player, catalog, FindCatalogItem(catalog, itemId))))
                    .ToList();
                Dictionary<string, uint> currencies = item.Container.VirtualCurrencyContents;
                foreach (KeyValuePair<string, uint> currency in currencies ?? new Dictionary<string, uint>())
                {
                    ChangeBalance(player, currency.Key, (int)currency.Value, 1);
                }
                return new UnlockContainerItemResult { GrantedItems = granted, VirtualCurrency = currencies == null ? null : new Dictionary<string, uint>(currencies) };
            });
        }

        // ---- Statistics and leaderboards ----

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // Any logged-in caller may post statistics here, while the service takes them from a
            // client only when the title allows client statistic updates.
            Answer("UpdatePlayerStatistics", request, resultCallback, errorCallback, true, (player, r) =>
            {
                DateTime now = DateTime.UtcNow;
                foreach (StatisticUpdate update in r.Statistics ?? new List<StatisticUpdate>())
                {
                    uint version = StatisticVersion(Required(update.StatisticName, "StatisticName"), now);
                    player.Statistics[update.StatisticName] = new StatisticRecord { Value = update.Value, Version = version, Updated = now };
                }
                PlayFabStandIn.Dirty = true;
                return new UpdatePlayerStatisticsResult();
            });
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetLeaderboard", request, resultCallback, errorCallback, true, (player, r) =>
            {
                if (r.StartPosition < 0)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.InvalidParams, "StartPosition must not be negative");
                }
                List<PlayerLeaderboardEntry> board = Ranking(Required(r.StatisticName, "StatisticName"));
                return new GetLeaderboardResult { Leaderboard = board.Skip(r.StartPosition).Take(ResultsCount(r.MaxResultsCount)).ToList() };
            });
        }

        /// <summary>The entries around the player (the caller by default), who is centred where the board allows.</summary>
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetLeaderboardAroundPlayer", request, resultCallback, errorCallback, true, (player, r) =>
            {
                PlayerRecord target = player;
                if (!string.IsNullOrEmpty(r.PlayFabId) && !PlayFabStandIn.State.Players.TryGetValue(r.PlayFabId, out target))
                {
                    throw new PlayFabFailure(PlayFabErrorCode.AccountNotFound, "No player " + r.PlayFabId);
                }
                List<PlayerLeaderboardEntry> board = Ranking(Required(r.StatisticName, "StatisticName"));
                int index = board.FindIndex(e => e.PlayFabId == target.PlayFabId);
                if (index < 0)
                {
                    // A player without a value for this period is listed after everyone ranked, at 0.
                    index = board.Count;
                    board.Add(new PlayerLeaderboardEntry { PlayFabId = target.PlayFabId, DisplayName = target.DisplayName, Position = index, StatValue = 0 });
                }
                int count = ResultsCount(r.MaxResultsCount);
                int start = Math.Max(0, Math.Min(index - (count - 1) / 2, board.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(start).Take(count).ToList() };
            });
        }

        // ---- Events, time and cloud script ----

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("WritePlayerEvent", request, resultCallback, errorCallback, true, (player, r) =>
            {
                player.Events.Add(new EventRecord { Name = Required(r.EventName, "EventName"), Time = DateTime.UtcNow, Body = r.Body });
                if (player.Events.Count > MaxEventsKept)
                {
                    player.Events.RemoveAt(0);
                }
                PlayFabStandIn.Dirty = true;
                return new WriteEventResponse();
            });
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("GetTime", request, resultCallback, errorCallback, true, (player, r) =>
                new GetTimeResult { Time = DateTime.UtcNow });
        }

        /// <summary>The title's cloud script holds one function, "useRedeem" ({"code": text}), which answers
        /// {"type":"added"|"noSuchRedeem","codes":[{"redeem","container","influencer","campaign"}]} from coupons.json.</summary>
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer("ExecuteCloudScript", request, resultCallback, errorCallback, true, (player, r) =>
            {
                if (r.FunctionName != "useRedeem")
                {
                    // The SDK's ScriptExecutionError carries the error code in a field of its own;
                    // lacking one here, the code leads the Message.
                    return new ExecuteCloudScriptResult { Error = new ScriptExecutionError { Message = "CloudScriptNotFound: no function named " + r.FunctionName } };
                }
                JToken parameter = r.FunctionParameter == null ? null : JToken.FromObject(r.FunctionParameter);
                string code = ((string)(parameter is JObject ? parameter["code"] : parameter as JValue) ?? "").Trim();
                List<Coupon> codes = PlayFabStandIn.Data.Coupons.FindAll(c => string.Equals(c.redeem, code, StringComparison.OrdinalIgnoreCase));
                return new ExecuteCloudScriptResult { FunctionResult = JObject.FromObject(new { type = codes.Count > 0 ? "added" : "noSuchRedeem", codes = codes }) };
            });
        }

        // ---- The answering machinery ----

        private static void Answer<TRequest, TResult>(string api, TRequest request, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, bool needsLogin, Func<PlayerRecord, TRequest, TResult> handle)
            where TRequest : PlayFabRequestCommon
            where TResult : PlayFabResultCommon
        {
            TResult result = null;
            PlayFabError error = null;
            try
            {
                if (PlayFabStandIn.Offline)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.ServiceUnavailable, "Cannot reach the server");
                }
                PlayerRecord player = null;
                // Not being logged in reaches the error callback a frame later here, while the SDK
                // throws a PlayFabException at once with this message and makes no call.
                if (needsLogin && !PlayFabStandIn.State.Players.TryGetValue(PlayFabStandIn.SessionPlayFabId ?? "", out player))
                {
                    throw new PlayFabFailure(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                }
                if (request == null)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.InvalidParams, "The request is missing");
                }
                result = handle(player, request);
                PlayFabStandIn.SaveIfDirty();
            }
            catch (PlayFabFailure failure)
            {
                // A refused call leaves no trace: changes made before the refusal are dropped with the loaded state.
                PlayFabStandIn.DiscardUnsaved();
                // Only the endpoint, code and message are filled in, while the SDK's error also
                // carries the HTTP code and status and any error details.
                error = new PlayFabError { ApiEndpoint = "/Client/" + api, Error = failure.Code, ErrorMessage = failure.Message };
            }
            PlayFabStandIn.Post(() =>
            {
                if (error != null)
                {
                    errorCallback?.Invoke(error);
                }
                else
                {
                    resultCallback?.Invoke(result);
                }
            });
        }

        private static string Required(string value, string field)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new PlayFabFailure(PlayFabErrorCode.InvalidParams, field + " is required");
            }
            return value;
        }

        /// <summary>With no Google service here, the server auth code that the sign-in hands over names the Google account.</summary>
        private static string GoogleId(string serverAuthCode)
        {
            if (string.IsNullOrEmpty(serverAuthCode))
            {
                throw new PlayFabFailure(PlayFabErrorCode.InvalidGoogleToken, "The Google server auth code is missing");
            }
            return serverAuthCode;
        }

        private static LoginResult Login(Func<PlayerRecord, bool> isLinked, Action<PlayerRecord> link, bool? createAccount, GetPlayerCombinedInfoRequestParams info)
        {
            PlayerRecord player = PlayFabStandIn.State.Players.Values.FirstOrDefault(isLinked);
            bool created = player == null;
            if (created)
            {
                if (createAccount != true)
                {
                    throw new PlayFabFailure(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                player = new PlayerRecord { PlayFabId = PlayFabStandIn.NewId(), Created = DateTime.UtcNow };
                foreach (KeyValuePair<string, int> currency in PlayFabStandIn.Data.Settings.VirtualCurrencies)
                {
                    player.Currency[currency.Key] = currency.Value;
                }
                link(player);
                PlayFabStandIn.State.Players[player.PlayFabId] = player;
            }
            player.LastLogin = DateTime.UtcNow;
            PlayFabStandIn.Dirty = true;
            PlayFabStandIn.SessionPlayFabId = player.PlayFabId;
            return new LoginResult
            {
                PlayFabId = player.PlayFabId,
                NewlyCreated = created,
                InfoResultPayload = info == null ? null : new GetPlayerCombinedInfoResultPayload { AccountInfo = info.GetUserAccountInfo ? AccountInfo(player) : null }
            };
        }

        private static UserAccountInfo AccountInfo(PlayerRecord player)
        {
            return new UserAccountInfo
            {
                PlayFabId = player.PlayFabId,
                TitleInfo = new UserTitleInfo { DisplayName = player.DisplayName },
                // The stand-in knows no address of the Google account, only that one is linked.
                GoogleInfo = player.GoogleId == null ? null : new UserGoogleInfo()
            };
        }

        private static Dictionary<string, int> Balances(PlayerRecord player)
        {
            return PlayFabStandIn.Data.Settings.VirtualCurrencies.Keys.ToDictionary(code => code, code => player.Currency.TryGetValue(code, out int balance) ? balance : 0);
        }

        private static void ChangeBalance(PlayerRecord player, string code, int amount, int sign)
        {
            if (code == null || !PlayFabStandIn.Data.Settings.VirtualCurrencies.ContainsKey(code))
            {
                throw new PlayFabFailure(PlayFabErrorCode.InvalidVirtualCurrency, "No virtual currency " + code);
            }
            if (amount < 0)
            {
                throw new PlayFabFailure(PlayFabErrorCode.InvalidParams, "Amount must not be negative");
            }
            int balance = Balances(player)[code];
            if (sign < 0 && balance < amount)
            {
                throw new PlayFabFailure(PlayFabErrorCode.InsufficientFunds, "Insufficient " + code + ": " + balance + " < " + amount);
            }
            player.Currency[code] = balance + sign * amount;
            PlayFabStandIn.Dirty = true;
        }

        private static CatalogItem FindCatalogItem(CatalogFile catalog, string itemId)
        {
            CatalogItem item = catalog == null ? null : catalog.Catalog.Find(i => i.ItemId == itemId);
            if (item == null)
            {
                throw new PlayFabFailure(PlayFabErrorCode.ItemNotFound, "No catalog item " + itemId);
            }
            return item;
        }

        private static ItemInstance Grant(PlayerRecord player, CatalogFile catalog, CatalogItem item)
        {
            ItemInstance granted = new ItemInstance
            {
                ItemId = item.ItemId,
                ItemInstanceId = PlayFabStandIn.NewId(),
                ItemClass = item.ItemClass,
                CatalogVersion = catalog.CatalogVersion,
                DisplayName = item.DisplayName,
                RemainingUses = item.Consumable == null ? null : item.Consumable.UsageCount
            };
            player.Inventory.Add(granted);
            PlayFabStandIn.Dirty = true;
            return granted;
        }

        private static void UseUp(PlayerRecord player, ItemInstance item, int uses)
        {
            item.RemainingUses = (item.RemainingUses ?? uses) - uses;
            if (item.RemainingUses <= 0)
            {
                player.Inventory.Remove(item);
            }
            PlayFabStandIn.Dirty = true;
        }

        /// <summary>A weighted draw from a drop table; a node may name another table.</summary>
        private static string Roll(CatalogFile catalog, string tableId, int depth)
        {
            DropTable table = catalog.DropTables.Find(t => t.TableId == tableId);
            if (table == null || table.Nodes.Count == 0 || depth > 8)
            {
                throw new PlayFabFailure(PlayFabErrorCode.ItemNotFound, "No drop table " + tableId);
            }
            int draw = PlayFabStandIn.Random.Next(table.Nodes.Sum(n => n.Weight));
            DropNode node = table.Nodes.First(n => (draw -= n.Weight) < 0);
            return node.ResultItemType == "TableId" ? Roll(catalog, node.ResultItem, depth + 1) : node.ResultItem;
        }

        /// <summary>The statistic's current version, which moves on when a daily or weekly statistic resets (UTC).</summary>
        private static uint StatisticVersion(string statistic, DateTime now)
        {
            string interval;
            PlayFabStandIn.Data.Settings.StatisticResets.TryGetValue(statistic, out interval);
            int days = (int)(now.Date - new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc)).TotalDays;
            return interval == "Day" ? (uint)days : interval == "Week" ? (uint)(days / 7) : 0;
        }

        /// <summary>Everyone with a value in the current period, highest first; ties go to the earlier update.</summary>
        private static List<PlayerLeaderboardEntry> Ranking(string statistic)
        {
            uint version = StatisticVersion(statistic, DateTime.UtcNow);
            return PlayFabStandIn.State.Players.Values
                .Where(p => p.Statistics.ContainsKey(statistic) && p.Statistics[statistic].Version == version)
                .OrderByDescending(p => p.Statistics[statistic].Value)
                .ThenBy(p => p.Statistics[statistic].Updated)
                .Select((p, i) => new PlayerLeaderboardEntry { PlayFabId = p.PlayFabId, DisplayName = p.DisplayName, Position = i, StatValue = p.Statistics[statistic].Value })
                .ToList();
        }

        private static int ResultsCount(int? maxResultsCount)
        {
            int count = maxResultsCount ?? 10;
            if (count < 1 || count > 100)
            {
                throw new PlayFabFailure(PlayFabErrorCode.InvalidParams, "MaxResultsCount must be between 1 and 100");
            }
            return count;
        }
    }
}
