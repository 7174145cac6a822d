/*
 * Each test hands a private static body to World.Run, which runs it in a freshly loaded copy of
 * the game over a data folder. Tests that need state across starts create one folder with
 * World.NewDataFolder and pass it to several runs. The bodies drive SettingsProvider, PlayerData
 * and ScreenController, then read back PlayerPrefs, the server's user data (ServerData) and
 * virtual-currency balances (Balances), both of which poll Engine.RunUntil. Settings bodies seed
 * PlayerPrefs with SaveSettings before calling LoadLocalSettings, and WithAppVersion sets
 * GAME_APP_VERSION around its runs and then clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using Scripts.Core.Types;
using Scripts.Services.ServerTime;
using Scripts.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Settings loading (bundled files, then saved copies) and the player's profile: first and second
    /// start, server time, the app-version check, redeem codes and rewards.
    /// </summary>
    public class SettingsAndProfileTests
    {
        [Fact]
        public void SettingsLoadParsesEveryBundledCollectionAndCallsBack()
        {
            World.Run(LoadBundledSettings);
        }

        [Fact]
        public void NamesThatTheScreensBuildFromTheSettingsHaveTheirTexts()
        {
            World.Run(NamesHaveTexts);
        }

        [Fact]
        public void SavedSettingsReplaceOnlyTheStreamsTheSavedVersionNamesNewer()
        {
            World.Run(LoadNewerSavedStreams);
        }

        [Fact]
        public void SavedActorsThatFailValidationKeepTheBundledActorsAndVersion()
        {
            World.Run(LoadUnreadableSavedActors);
        }

        [Fact]
        public void FirstStartCreatesTheProfileFromInitialSettingsAndSavesItLocallyAndOnTheServer()
        {
            World.Run(FirstStart);
        }

        [Fact]
        public void SecondStartLoadsTheProfileAndMergesOnlyNewerServerData()
        {
            // Both runs share this folder, so the second run sees the first run's PlayerPrefs and
            // the server state that World.StartToMap left in playfab.json.
            string folder = World.NewDataFolder();
            World.Run(World.StartToMap, folder);
            string statePath = Path.Combine(folder, "playfab.json");
            JObject state = JObject.Parse(File.ReadAllText(statePath));
            // This is the Data of the first player; the assertion at the end proves it is the only
            // one.
            JObject data = (JObject)((JProperty)state["Players"].First).Value["Data"];
            // The server's ##COMMON gets coins 777 instead of 100 and is dated an hour ahead, so
            // it is newer than the local copy and SecondStart expects it to win.
            data["##COMMON"]["Value"] = data["##COMMON"]["Value"].ToString().Replace("\"coins\":100", "\"coins\":777");
            data["##COMMON"]["LastUpdated"] = DateTime.UtcNow.AddHours(1);
            // ##USED_REDEEMS gets a stale entry dated an hour back, so it is older than the local
            // record and SecondStart expects the empty local list to stay.
            data["##USED_REDEEMS"]["Value"] = "{\"usedRedeems\":[\"stale\"]}";
            data["##USED_REDEEMS"]["LastUpdated"] = DateTime.UtcNow.AddHours(-1);
            File.WriteAllText(statePath, state.ToString());
            World.Run(SecondStart, folder);
            // A single player afterwards means the second start logged into the same account
            // instead of creating one.
            Assert.Single(JObject.Parse(File.ReadAllText(statePath))["Players"]);
        }

        [Fact]
        public void ServerTimeIsTheServersUtcTimeWhateverTheDeviceZone()
        {
            // Kathmandu is offset by 5 hours 45 minutes, so a device-local time would be 20700
            // seconds off and fail the 5-second ranges in ServerTime.
            World.RunInZone("Asia/Kathmandu", ServerTime);
        }

        [Fact]
        public void AppOlderThanTheServerVersionShowsTheUpdatePopupOnlineAndThenOffline()
        {
            string folder = World.NewDataFolder();
            WithAppVersion("0.9.0", () =>
            {
                World.Run(UpdateDemanded, folder);
                // The offline run over the same folder has no server answer and can only use what
                // the online run saved.
                World.Run(UpdateDemanded, folder, true);
            });
        }

        [Fact]
        public void AppNotOlderThanTheServerVersionStartsToTheMapOnlineAndOffline()
        {
            string folder = World.NewDataFolder();
            World.Run(NoUpdate, folder);
            // The first run uses whatever version the app reports when GAME_APP_VERSION is unset;
            // only the offline run is pinned to 1.2.0.
            WithAppVersion("1.2.0", () => World.Run(NoUpdate, folder, true));
        }

        [Fact]
        public void KnownRedeemCodeGrantsItsParcelOnce()
        {
            World.Run(RedeemKnownCode);
        }

        [Fact]
        public void UnknownRedeemCodeGrantsNothing()
        {
            World.Run(RedeemUnknownCode);
        }

        [Fact]
        public void RewardsOfEveryKindReachTheProfileAndTheServer()
        {
            World.Run(Rewards);
        }

        private static void LoadBundledSettings()
        {
            bool loaded = false;
            // The flag is checked right after this call without running frames, so the callback
            // must run before LoadLocalSettings returns.
            SettingsProvider.Instance.LoadLocalSettings(() => loaded = true);
            SettingsProvider settings = SettingsProvider.Instance;
            Assert.True(loaded);
            // Every public instance field of the provider must be filled, and the field name is
            // the message when one is null.
            foreach (FieldInfo field in typeof(SettingsProvider).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only a server answer or its saved copy gives ServerVersion.
                Assert.True(field.Name == "ServerVersion" || field.GetValue(settings) != null, field.Name);
            }
            Assert.Equal(settings.Actors.AllActorsCount, settings.Actors.ListOfActors.Count);
            // Assert.Equal on sequences checks order too, so the collections must load in this
            // order.
            Assert.Equal(new[] { "COLLECTION_1", "COLLECTION_2" }, settings.CharacterCollectionList.CharacterCollectionModelList.Select(c => c.CollectionID));
            Assert.Equal(100, settings.InitialSetting.Coins);
            Assert.NotEmpty(settings.Jobs.JobSlots);
            Assert.NotEmpty(settings.ParcelsConfig.Parcels);
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void NamesHaveTexts()
        {
            World.StartToMap();
            SettingsProvider settings = SettingsProvider.Instance;
            // Each key with the text that the screens show for it.
            Dictionary<string, string> shown = new Dictionary<string, string>();
            foreach (ActorModel actor in settings.Actors.ListOfActors)
            {
                // Adding an enum to a string uses the enum's name, so an actor "ACTOR_6" gives the
                // key "ACTOR_NAME_ACTOR_6".
                shown[StringKey.ACTOR_NAME_ + actor.ID] = actor.GetName();
                shown[StringKey.JOB_NAME_ + actor.Job] = actor.GetJobName();
                // Only the actor's first tag is a category key, so Tags must not be empty.
                shown[StringKey.ACTOR_CATEGORY_ + actor.Tags[0]] = actor.GetCategoryName();
            }
            foreach (AbilityModel ability in settings.Abilities.ListOfAbilities)
            {
                shown[StringKey.ABILITY_NAME_ + ability.ID.ToString()] = ability.Name;
            }
            foreach (ShopItemModel item in settings.ShopCollection.ShopItems)
            {
                // The key takes the type's integer value, not its name: a type whose value is 3
                // gives "SHOP_CATEGORY_3".
                shown[StringKey.SHOP_CATEGORY_ + ((int)item.ShopItemType).ToString()] = ShopItemModel.GetShopCategoryByShopType(item.ShopItemType);
            }
            foreach (RollModel roll in settings.RollLoot.Rolls)
            {
                shown[StringKey.ROLL_LOOT_MODEL_NAME_ + roll.ID.ToString()] = roll.FullName;
            }
            IEnumerable<string> keys = settings.CharacterCollectionList.CharacterCollectionModelList.Select(_c => _c.Name)
                .Concat(settings.JobsTemplatesCollection.JobTemplates.SelectMany(_t => new[] { _t.Name, _t.Description }))
                .Concat(settings.XpLevelsConfig.XpLevels.Select(_l => _l.Description))
                .Concat(settings.SquadsBonus.SquadBonuses.Select(_b => _b.ID))
                .Concat(Enum.GetNames(typeof(ActorOrderBySettings.ActorOrderBy)).Select(_name => "ACTOR_ORDER_BY_" + _name.ToUpper()));
            foreach (string key in keys)
            {
                shown[key] = LocalizationProvider.GetString(key);
            }
            // A text equal to its own key counts as missing, and the failure lists those keys.
            Assert.Empty(shown.Where(_s => _s.Key == _s.Value).Select(_s => _s.Key));
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void LoadNewerSavedStreams()
        {
            // Only Jobs and CharacterCollectionList are raised to 2, so only their saved streams
            // should replace the bundled ones.
            SaveSettings("{\"Jobs\":2,\"CharacterCollectionList\":2}");
            // The saved empty Parcels list has no raised version, so the bundled parcels stay
            // (checked at 181 and 184).
            PlayerPrefs.SetString("SettingsProvider_Parcels", "{\"Parcels\":[]}");
            PlayerPrefs.SetString("SettingsProvider_CharacterCollectionList", Bundled("collection").Replace("COLLECTION_NAME_1", "SAVED"));
            // The saved actors match the bundled ones, so accepting or ignoring them gives the
            // same result here.
            PlayerPrefs.SetString("SettingsProvider_Actors", Bundled("actors"));
            SettingsProvider.Instance.LoadLocalSettings(null);
            SettingsProvider settings = SettingsProvider.Instance;
            // 7 is the limit that SaveSettings wrote into the saved Jobs stream.
            Assert.Equal(7, settings.Jobs.HotJob.Limit);
            Assert.NotEmpty(settings.ParcelsConfig.Parcels);
            Assert.Contains(settings.CharacterCollectionList.CharacterCollectionModelList, c => c.Name == "SAVED");
            Assert.Equal(2, settings.Version.Jobs);
            Assert.Equal(1, settings.Version.Parcels);
        }

        private static void LoadUnreadableSavedActors()
        {
            // CharacterCollectionList is raised but its saved text is not JSON, so the load has to
            // fall back to the bundled collection.
            SaveSettings("{\"Jobs\":2,\"CharacterCollectionList\":2}");
            PlayerPrefs.SetString("SettingsProvider_CharacterCollectionList", "not json");
            PlayerPrefs.SetString("SettingsProvider_Actors", "not json");
            SettingsProvider.Instance.LoadLocalSettings(null);
            SettingsProvider settings = SettingsProvider.Instance;
            // 64 actors and 2 collections are the bundled counts, kept when the saved text can't
            // be read.
            Assert.Equal(64, settings.Actors.ListOfActors.Count);
            Assert.Equal(2, settings.CharacterCollectionList.CharacterCollectionModelList.Count);
            // The version stays bundled, so the next server check fetches the streams again;
            // the other saved streams still apply.
            Assert.Equal(1, settings.Version.CharacterCollectionList);
            Assert.Equal(7, settings.Jobs.HotJob.Limit);
        }

        private static void FirstStart()
        {
            World.StartToMap();
            InitialPlayerDataSetting initial = SettingsProvider.Instance.InitialSetting;
            PlayerDataModel model = Singleton<PlayerData>.Instance.DataModel;
            // The squad must hold the initial members in the same order as the settings list them.
            Assert.Equal(initial.InitialSquadMembers, model.Characters.Characters.Select(c => c.ID));
            Assert.Equal(initial.Coins, model.Cash.Coins);
            Assert.Equal(initial.Gems, model.Cash.Gems);
            Assert.Equal(initial.Tickets, model.Tickets.GetTicketsCount(TicketType.ESport_1));
            // Parcels are compared as name-plus-count strings in order, so a missing container or
            // a wrong count both fail.
            Assert.Equal(initial.Parcels.Select(p => p.ContainerName + p.count), model.Parcels.Parcels.Select(p => p.ContainerName + p.count));
            string local = PlayerPrefs.GetString("##COMMON");
            // The raw PlayerPrefs value must not show the token while its decrypted form does, so
            // the local profile is stored encrypted.
            Assert.DoesNotContain(model.AccessToken, local);
            Assert.Contains(model.AccessToken, PlayerPrefsEncryptor.Decrypt(local));
            Dictionary<string, UserDataRecord> server = ServerData();
            // The server record equals the decrypted local text, so the server gets the plain
            // profile.
            Assert.Equal(PlayerPrefsEncryptor.Decrypt(local), server["##COMMON"].Value);
            Assert.Contains("\"AARAV_BARISTA\"", server["##CHARACTERS_0"].Value);
            // The server's virtual-currency balances, coins then gems, must start at the initial
            // settings values.
            Assert.Equal(new[] { initial.Coins, initial.Gems }, Balances());
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void SecondStart()
        {
            World.StartToMap();
            PlayerDataModel model = Singleton<PlayerData>.Instance.DataModel;
            // 777 comes from the newer server record written between the two runs.
            Assert.Equal(777, model.Cash.Coins);
            // The stale server entry was older, so the empty local list is kept.
            Assert.Empty(model.UsedRedemCodes.usedRedeems);
            Assert.Equal(5, model.Characters.Characters.Count);
        }

        private static void ServerTime()
        {
            World.StartToMap();
            ServerTimeService service = SingletonMonoBehaviour<ServerTimeService>.Instance;
            // The service initializes asynchronously, so the test runs frames until it is ready or
            // the limit of 300 passes.
            Assert.True(Engine.RunUntil(() => service.IsInitialized, 300));
            // CurrentTime must be UTC; in the Kathmandu zone a local time would be about 20700
            // seconds away.
            Assert.InRange((service.CurrentTime - DateTime.UtcNow).TotalSeconds, -5, 5);
            // UtcCurrentTime is compared with Unix seconds, so it counts seconds since the epoch.
            Assert.InRange(service.UtcCurrentTime - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -5, 5);
        }

        private static void UpdateDemanded()
        {
            Host.Scenes.Register();
            // The boot scene is loaded directly because StartToMap would wait for a map that must
            // never open.
            SceneManager.LoadScene(Host.Scenes.Boot);
            Assert.True(Engine.RunUntil(() => ScreenController.Instance != null && ScreenController.Instance.HasPanel<AppUpdatePopupPanel>(), 600));
            // A few more frames give a late map open a chance to show before the check.
            Engine.RunFrames(5);
            Assert.False(ScreenController.Instance.HasPanel<CityMapPanel>());
            Assert.False(PlayFabClientAPI.IsClientLoggedIn());
            ScreenController.Instance.GetExistPanel<AppUpdatePopupPanel>().OnOk();
            // Tapping OK must open the store link that a default ServerVersion holds.
            Assert.Equal(new Scripts.Models.Settings.ServerVersion().AndroidStoreLink, Application.LastOpenedUrl);
        }

        private static void NoUpdate()
        {
            World.StartToMap();
            Assert.False(ScreenController.Instance.HasPanel<AppUpdatePopupPanel>());
        }

        private static void RedeemKnownCode()
        {
            World.StartToMap();
            PlayerDataModel model = Singleton<PlayerData>.Instance.DataModel;
            // The code is typed in lower case, and the used list then holds "launch", so it
            // records the code under a name other than the text typed.
            Redeem("welcome");
            Assert.Equal(1, model.Parcels.Parcels.Single(p => p.ContainerName == "CONTAINER_1").count);
            Assert.Equal(new[] { "launch" }, model.UsedRedemCodes.usedRedeems);
            Assert.Contains("launch", ServerData()["##USED_REDEEMS"].Value);
            // The upper-case form counts as the same code: the parcel count stays 1 and the popup
            // reports it already used.
            Redeem("WELCOME");
            Assert.Equal(1, model.Parcels.Parcels.Single(p => p.ContainerName == "CONTAINER_1").count);
            Assert.True(PopupSays(StringKey.INPUT_REDEEM_ALREADY_USED_TITLE));
        }

        private static void RedeemUnknownCode()
        {
            World.StartToMap();
            PlayerDataModel model = Singleton<PlayerData>.Instance.DataModel;
            // The total over all parcels catches a grant of any container, not just a known one.
            int parcels = model.Parcels.Parcels.Sum(p => p.count);
            Redeem("NO-SUCH-CODE");
            Assert.True(PopupSays(StringKey.INPUT_BAD_REDEEM_USED_TITLE));
            Assert.Equal(parcels, model.Parcels.Parcels.Sum(p => p.count));
            Assert.Empty(model.UsedRedemCodes.usedRedeems);
        }

        private static void Rewards()
        {
            World.StartToMap();
            PlayerDataModel model = Singleton<PlayerData>.Instance.DataModel;
            Cash cash = model.Cash;
            int tickets = model.Tickets.GetTicketsCount(TicketType.ESport_1);
            List<DropTableModel> drops = new List<DropTableModel>
            {
                new DropTableModel { Type = "Coins", Value = "30" },
                new DropTableModel { Type = "Gems", Value = "4" },
                new DropTableModel { Type = "XP", Value = "20" },
                new DropTableModel { Type = "Ticket", Value = "ESport_1", MinAmount = 2, MaxAmount = 2 },
                new DropTableModel { Type = "Container", Value = "CONTAINER_1" },
                // The round after the last one won gives nothing.
                new DropTableModel { Type = "Coins", Value = "1000" }
            };
            // With 5 rounds, the first five entries are granted and the sixth is not, so coins
            // rise by 30 instead of 1030.
            model.AddAwardModel(RewardUtils.ConvertToAward(drops, 5), AddRewardReason.Esport);
            Assert.Equal(cash.Coins + 30, model.Cash.Coins);
            Assert.Equal(cash.Gems + 4, model.Cash.Gems);
            // Experience is exactly 20, so a fresh profile starts at zero experience.
            Assert.Equal(20, model.PlayerDataModelCommon.PlayerExperience.Experience);
            // MinAmount equal to MaxAmount makes the ticket grant exactly 2 instead of a random
            // amount.
            Assert.Equal(tickets + 2, model.Tickets.GetTicketsCount(TicketType.ESport_1));
            Assert.Equal(1, model.Parcels.Parcels.Single(p => p.ContainerName == "CONTAINER_1").count);

            // Characters come from the server inventory: a container there is opened and its items granted.
            AccountManager.AddContainer("CONTAINER_TUTORIAL_MAYORGIFT2", "Characters", _name => InventoryManager.ReloadPlayerInventory(), null);
            // Opening the container on the server is asynchronous, so the test waits until both
            // characters appear in the profile.
            Assert.True(Engine.RunUntil(() => model.Characters.HasCharacterById("ACTOR_6") && model.Characters.HasCharacterById("ACTOR_7"), 60));
            Engine.RunFrames(10);
            // The gems are bounded to 5 to 8 above the start, which is the drop's 4 plus 1 to 4
            // more from the container.
            Assert.InRange(model.Cash.Gems, cash.Gems + 5, cash.Gems + 8);
            Assert.Contains("\"ACTOR_7\"", ServerData()["##CHARACTERS_0"].Value);
            // After every reward the server balances must match the local coins and gems.
            Assert.Equal(new[] { model.Cash.Coins, model.Cash.Gems }, Balances());
            Assert.Empty(Engine.LoggedErrors);
        }

        /// <summary>
        /// Saves a settings version in PlayerPrefs (bundled numbers, with the given ones raised) and
        /// a saved Jobs stream whose hot-job limit is 7.
        /// </summary>
        private static void SaveSettings(string _raised)
        {
            JObject version = JObject.Parse(Bundled("version"));
            // Merge overwrites matching keys, so {"Jobs":2} turns a bundled Jobs of 1 into 2 and
            // leaves the other numbers as bundled.
            version.Merge(JObject.Parse(_raised));
            PlayerPrefs.SetString("SettingsProvider_VersionNumber", version.ToString());
            // The Replace needs the bundled text to contain exactly "\"Limit\": 1}"; if it
            // doesn't, nothing changes and the limit stays as bundled.
            PlayerPrefs.SetString("SettingsProvider_Jobs", Bundled("jobs").Replace("\"Limit\": 1}", "\"Limit\": 7}"));
        }

        private static string Bundled(string _name)
        {
            return Resources.Load<TextAsset>("Settings/Jsons/" + _name).text;
        }

        /// <summary>
        /// Opens the inventory panel as the map does (its Init, the arena of characters, is not needed
        /// here), enters the code in its redeem popup and waits for the answer.
        /// </summary>
        private static void Redeem(string _code)
        {
            ScreenController.Instance.Show<CharacterInventoryPanel>(true).OnEnterCodeButtonClick();
            InputPopupPanel input = ScreenController.Instance.GetExistPanel<InputPopupPanel>();
            // The first input field, counting inactive children, is the code box.
            input.GetComponentsInChildren<TMP_InputField>(true)[0].text = _code;
            input.OnOk();
            // Waits for a confirm popup on top; the second check ignores the input popup that is
            // still on top.
            Assert.True(Engine.RunUntil(() => ScreenController.Instance.GetTop() is ConfirmPopupPanel && !(ScreenController.Instance.GetTop() is InputPopupPanel), 60));
        }

        private static bool PopupSays(StringKey _title)
        {
            string title = LocalizationProvider.GetString(_title);
            // Inactive texts are searched too, so the title matches even before the popup has
            // finished showing.
            return ScreenController.Instance.GetTop().GetComponentsInChildren<TextMeshProUGUI>(true).Any(t => t.text == title);
        }

        private static Dictionary<string, UserDataRecord> ServerData()
        {
            Dictionary<string, UserDataRecord> data = null;
            // There is no error callback, so a failed request leaves data null and the assertion
            // after the wait fails.
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), _result => data = _result.Data, null);
            Assert.True(Engine.RunUntil(() => data != null, 10));
            return data;
        }

        private static int[] Balances()
        {
            Dictionary<string, int> balances = null;
            PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), _result => balances = _result.VirtualCurrency, null);
            Assert.True(Engine.RunUntil(() => balances != null, 10));
            // Returns coins then gems, the order that the callers compare against; a missing
            // currency throws KeyNotFoundException.
            return new[] { balances["CO"], balances["GE"] };
        }

        private static void WithAppVersion(string _version, Action _action)
        {
            Environment.SetEnvironmentVariable("GAME_APP_VERSION", _version);
            try
            {
                _action();
            }
            finally
            {
                // The variable is cleared even when the action throws, so later tests don't
                // inherit the pinned version.
                Environment.SetEnvironmentVariable("GAME_APP_VERSION", null);
            }
        }
    }
}
