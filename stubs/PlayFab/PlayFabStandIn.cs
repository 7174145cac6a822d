// Stand-in for the PlayFab Unity SDK (the game's server): the server's state, its data files and the frame queue
// that delivers answers. PlayFabStandIn.Offline is stand-in only.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    /// <summary>Stand-in only: switches for tests and the offline start, and the server's own state.</summary>
    public static class PlayFabStandIn
    {
        /// <summary>While true every call fails with ServiceUnavailable. Starts from PLAYFAB_OFFLINE=1.</summary>
        public static bool Offline = OfflineFromEnvironment();

        /// <summary>
        /// Player and event state lives here. It is read from playfab.json in the engine data
        /// folder the first time State is used, and SaveIfDirty writes it back. The real PlayFab
        /// service keeps this state on its own servers.
        /// </summary>
        private static ServerState state;
        private static ServerData data;
        internal static readonly System.Random Random = new System.Random();
        internal static string SessionPlayFabId;
        internal static bool Dirty;

        private static bool OfflineFromEnvironment()
        {
            return Environment.GetEnvironmentVariable("PLAYFAB_OFFLINE") == "1";
        }

        private static string StatePath
        {
            get { return Path.Combine(Engine.DataFolder, "playfab.json"); }
        }

        internal static ServerState State
        {
            get
            {
                if (state == null)
                {
                    state = File.Exists(StatePath) ? JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(StatePath)) : null;
                    state = state ?? new ServerState();
                }
                return state;
            }
        }

        /// <summary>
        /// Title data, catalogs, stores, coupons and settings come from local files under
        /// PlayFab/Data and are loaded on first read. The real service holds these in the title's
        /// configuration on its servers.
        /// </summary>
        internal static ServerData Data
        {
            get { return data ?? (data = ServerData.Load()); }
        }

        internal static void SaveIfDirty()
        {
            if (!Dirty)
            {
                return;
            }
            Dirty = false;
            Directory.CreateDirectory(Engine.DataFolder);
            string temp = StatePath + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(State, Formatting.Indented));
            File.Move(temp, StatePath, true);
        }

        internal static void DiscardUnsaved()
        {
            if (Dirty)
            {
                Dirty = false;
                state = null;
            }
        }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
        }

        internal static T Copy<T>(T value)
        {
            return value == null ? value : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
        }

        /// <summary>Queues an answer for the next engine frame, as the SDK answers after its web request.</summary>
        internal static void Post(Action answer)
        {
            Engine.NextFrame(answer);
        }
    }

    /// <summary>An answer that fails with a PlayFab error code.</summary>
    internal class PlayFabFailure : Exception
    {
        public readonly PlayFabErrorCode Code;

        public PlayFabFailure(PlayFabErrorCode code, string message) : base(message)
        {
            Code = code;
        }
    }

    internal class ServerState
    {
        public Dictionary<string, PlayerRecord> Players = new Dictionary<string, PlayerRecord>();
        public List<EventRecord> TitleEvents = new List<EventRecord>();
    }

    internal class PlayerRecord
    {
        public string PlayFabId;
        public string CustomId;
        public string GoogleId;
        public string DisplayName;
        public DateTime Created;
        public DateTime LastLogin;
        public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
        public List<ItemInstance> Inventory = new List<ItemInstance>();
        public Dictionary<string, int> Currency = new Dictionary<string, int>();
        public Dictionary<string, StatisticRecord> Statistics = new Dictionary<string, StatisticRecord>();
        public List<EventRecord> Events = new List<EventRecord>();
    }

    internal class StatisticRecord
    {
        public int Value;
        public uint Version;
        public DateTime Updated;
    }

    internal class EventRecord
    {
        public string Name;
        public DateTime Time;
        public Dictionary<string, object> Body;
    }

    /// <summary>A catalog entry as the title's catalog file holds it (the SDK's CatalogItem shape).</summary>
    internal class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string DisplayName;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public CatalogItemConsumableInfo Consumable;
        public CatalogItemContainerInfo Container;
    }

    internal class CatalogItemConsumableInfo
    {
        public int? UsageCount;
    }

    internal class CatalogItemContainerInfo
    {
        public List<string> ItemContents;
        public List<string> ResultTableContents;
        public Dictionary<string, uint> VirtualCurrencyContents;
    }

    internal class DropTable
    {
        public string TableId;
        public List<DropNode> Nodes;
    }

    internal class DropNode
    {
        public string ResultItemType;
        public string ResultItem;
        public int Weight;
    }

    internal class CatalogFile
    {
        public string CatalogVersion;
        public List<CatalogItem> Catalog;
        public List<DropTable> DropTables = new List<DropTable>();
    }

    internal class StoreFile
    {
        public string StoreId;
        public List<StoreItem> Store;
    }

    internal class Coupon
    {
        public string redeem;
        public string container;
        public string influencer;
        public string campaign;
    }

    internal class ServerSettings
    {
        public Dictionary<string, int> VirtualCurrencies;
        public Dictionary<string, string> StatisticResets;
        public List<string> BlockedNameWords;
    }

    /// <summary>The title's configuration: the data files in PlayFab/Data beside the build output.</summary>
    internal class ServerData
    {
        public Dictionary<string, string> TitleData = new Dictionary<string, string>();
        public List<CatalogFile> Catalogs;
        public List<StoreFile> Stores;
        public List<Coupon> Coupons;
        public ServerSettings Settings;

        public static ServerData Load()
        {
            ServerData loaded = new ServerData();
            // Title data values are strings on the server; an object or array in the file is served as its JSON text.
            foreach (JProperty entry in JObject.Parse(Read("title_data.json")).Properties())
            {
                loaded.TitleData[entry.Name] = entry.Value.Type == JTokenType.String ? (string)entry.Value : entry.Value.ToString(Formatting.None);
            }
            loaded.Catalogs = JsonConvert.DeserializeObject<List<CatalogFile>>(Read("catalog.json"));
            loaded.Stores = JsonConvert.DeserializeObject<List<StoreFile>>(Read("stores.json"));
            loaded.Coupons = JsonConvert.DeserializeObject<List<Coupon>>(Read("coupons.json"));
            loaded.Settings = JsonConvert.DeserializeObject<ServerSettings>(Read("settings.json"));
            return loaded;
        }

        private static string Read(string name)
        {
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayFab", "Data", name));
        }

        public CatalogFile FindCatalog(string version)
        {
            // A null version takes the first catalog listed in catalog.json, whereas the real
            // service takes the title's primary catalog.
            return Catalogs.Find(c => c.CatalogVersion == (version ?? Catalogs[0].CatalogVersion));
        }
    }
}
