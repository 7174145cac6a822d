/*
 * Holds every game settings collection as public fields and fills them in layers. Bundled JSON
 * resources load first, then copies cached in PlayerPrefs, then changed streams fetched from
 * PlayFab title data. LoadSettings and LoadLocalSettings run the two local layers and raise
 * SettingsLoaded. ReloadSettingsFromServer fetches the server version number, asks the current
 * Version which stream keys differ, then pulls and parses only those. parsingMap links each stream
 * key to its parse method and serves both the server and PlayerPrefs paths. Actor data instead
 * goes through an ActorsPackResolver, which must validate before it replaces Actors and
 * CharacterCollectionList.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Scripts.Core.Types;
using Scripts.Models.Settings;
using Scripts.Models.Settings.Jobs;
using Scripts.Models.Settings.Parcels;
using Scripts.Models.Settings.PayToContinue;
using Scripts.Models.Settings.Restrictions;
using Scripts.Models.Settings.XpLevels;
using Scripts.Models.Settings.XpRewards;
using UnityEngine;

/// <summary>
/// Other code reads these collections through Singleton&lt;SettingsProvider&gt;.Instance. Each
/// parse assigns a new object to the field rather than editing the old one, so a reference held
/// elsewhere keeps the previous data after a reload.
/// </summary>
public class SettingsProvider : Singleton<SettingsProvider>
{
    [NonSerialized]
    public static Action SettingsUpdated;

    /// <summary>
    /// Raised by LoadLocal once both the resource and PlayerPrefs layers are parsed, before its
    /// optional callback. The server reload path does not raise it.
    /// </summary>
    [NonSerialized]
    public static Action SettingsLoaded;

    /// <summary>
    /// The settings version currently applied. It starts as the bundled resource version and is
    /// replaced only when a set from PlayerPrefs or the server is fully applied. Its Compare result
    /// decides which streams are read or requested next.
    /// </summary>
    public SettingsVersion Version;

    /// <summary>
    /// Parsed from the ServerVersion title data key or its cached copy. It is used only to decide
    /// whether a newer app build must be downloaded.
    /// </summary>
    public ServerVersion ServerVersion;

    public ActorsCollection Actors;

    public AbilitiesCollection Abilities;

    public SquadsCollection Squads;

    public DifficultyCollection Difficulties;

    public RollLootCollection RollLoot;

    public PayToContinueCollection PayToContinue;

    public SquadBonusCollection SquadsBonus;

    public CharacterCollectionList CharacterCollectionList;

    public ShopItemsCollection ShopCollection;

    public ESportTurnamentCollection ESportCollection;

    public DailyAwardCollection DailyRewardCollection;

    public GameObjectivesCollection GameObjectivesCollection;

    public ReRollCollection ReRollCollection;

    /// <summary>
    /// Filled only by ParseInitialSettings from the bundled resource. It has no parsingMap key, so
    /// neither the server nor PlayerPrefs ever replaces it.
    /// </summary>
    public InitialPlayerDataSetting InitialSetting;

    public JobsModel Jobs;

    public JobsLootCollectionModel JobsLootCollection;

    public JobsTemplatesCollectionModel JobsTemplatesCollection;

    public ParcelsConfigCollectionModel ParcelsConfig;

    public XpLevelsConfigCollectionModel XpLevelsConfig;

    public XpRewardsConfigCollectionModel XpRewardsConfig;

    public LevelRestriction LevelRestrictions;

    private const string PLAYERPREFS_PREFIX = "SettingsProvider_";

    /// <summary>
    /// Shared by LoadFullSettings and LoadFromPlayerPrefsComplete. The same key is used as the
    /// PlayFab title data key and, with the SettingsProvider_ prefix, as the PlayerPrefs key.
    /// </summary>
    private readonly Dictionary<string, Action<string>> parsingMap = new Dictionary<string, Action<string>>();
    /// <summary>
    /// Each key is bound to an instance method, so the delegates write this object's fields. The
    /// RollLoot2 key feeds the RollLoot field. Actors, CharacterCollectionList, VersionNumber and
    /// ServerVersion are not in the map because they are handled separately.
    /// </summary>
    public SettingsProvider()
    {
        parsingMap["Abilities"] = ParseAbilities;
        parsingMap["Squads"] = ParseSquads;
        parsingMap["Difficulties"] = ParseDifficulties;
        parsingMap["RollLoot2"] = ParseRollLoot;
        parsingMap["PayToContinue"] = ParsePayToContinue;
        parsingMap["SquadsBonus"] = ParseSquadBonus;
        parsingMap["ShopCollection"] = ParseShopCollection;
        parsingMap["ESportCollection"] = ParseEsportCollection;
        parsingMap["DailyRewardCollection"] = ParseDailyRewardCollection;
        parsingMap["GameObjectivesCollection"] = ParseGameObjectivesCollection;
        parsingMap["ReRollCollection"] = ParseReRollCollection;
        parsingMap["Jobs"] = ParseJobs;
        parsingMap["JobsLoot"] = ParseJobsLootCollection;
        parsingMap["JobsTemplates"] = ParseJobsTemplatesCollection;
        parsingMap["Parcels"] = ParseParcels;
        parsingMap["LevelRestrictions"] = ParseLevelRestrictions;
        parsingMap["XpLevels"] = ParseXpLevels;
        parsingMap["XpRewards"] = ParseXpRewards;
    }

    public void LoadSettings()
    {
        LoadLocal();
    }

    public void LoadLocalSettings(Callbacks.EmptyCallback onLoaded)
    {
        LoadLocal(onLoaded);
    }

    /// <summary>
    /// Answers from the ServerVersion copy cached by CheckAppVersion, with no network call. The
    /// callback gets false when nothing is cached. It is not called when a cached copy leaves
    /// ServerVersion null.
    /// </summary>
    public void CheckAppVersionOffline(Callbacks.BoolCallback onNeedLoadNewAppCallback)
    {
        bool hasSavedServerVersion = ReadFromPlayerPrefs("ServerVersion", delegate (string json)
        {
            ParseServerVersion(json);
            if (ServerVersion != null && onNeedLoadNewAppCallback != null)
            {
                onNeedLoadNewAppCallback(ServerVersion.CheckNeedDownloadNewApp());
            }
        });
        if (!hasSavedServerVersion && onNeedLoadNewAppCallback != null)
        {
            onNeedLoadNewAppCallback(false);
        }
    }

    /// <summary>
    /// Fetches only the ServerVersion key, caches it for CheckAppVersionOffline and reports whether
    /// a new app build is needed. A failed request reports false. A response without the key calls
    /// nothing.
    /// </summary>
    public void CheckAppVersion(Callbacks.BoolCallback onNeedLoadNewAppCallback)
    {
        PlayfabWrapper.ClientGetTitleData(new List<string>
        {
            "ServerVersion"
        }, delegate (GetTitleDataResult settings)
        {
            if (settings.Data.ContainsKey("ServerVersion"))
            {
                string serverVersionJson = settings.Data["ServerVersion"];
                SaveToPlayerPrefs("ServerVersion", serverVersionJson);
                // PlayerPrefs.Save writes to disk now, so the cached copy exists for
                // CheckAppVersionOffline even if the app stops before another save.
                PlayerPrefs.Save();
                ParseServerVersion(serverVersionJson);
                if (ServerVersion != null && onNeedLoadNewAppCallback != null)
                {
                    onNeedLoadNewAppCallback(ServerVersion.CheckNeedDownloadNewApp());
                }
            }
        }, delegate
        {
            if (onNeedLoadNewAppCallback != null)
            {
                onNeedLoadNewAppCallback(false);
            }
        });
    }

    /// <summary>
    /// Reloads in two steps. First only VersionNumber is requested and compared with Version; only
    /// when keys differ does LoadFullSettings request those keys. onLoaded also runs when nothing
    /// needs loading and when the request fails, so callers continue with the settings already
    /// held.
    /// </summary>
    public void ReloadSettingsFromServer(Callbacks.EmptyCallback onLoaded)
    {
        PlayfabWrapper.ClientGetTitleData(new List<string>
        {
            "VersionNumber"
        }, delegate (GetTitleDataResult settings)
        {
            foreach (KeyValuePair<string, string> item in settings.Data)
            {
                switch (item.Key)
                {
                    case "VersionNumber":
                        SettingsVersion settingsNumberFromServer = new SettingsVersion();
                        var parsed = SerializationUtils.TryParse(item.Value, out settingsNumberFromServer);
                        // The comparison runs even if parsing failed, against a default
                        // SettingsVersion. The parsed check below keeps that result from being
                        // used.
                        var streamsToUpdate = Version.Compare(settingsNumberFromServer, false);
                        Logger.Log(LogMode.Normal, LoggerLogType.Settings, "Playfab load settings complete. Success:", parsed);
                        // For example, if Compare returns two keys such as Squads and an Actors
                        // pack, only those two are fetched. An empty list or a failed parse skips
                        // the second request entirely.
                        if (parsed && streamsToUpdate.Count > 0)
                        {
                            LoadFullSettings(streamsToUpdate, settingsNumberFromServer, onLoaded);
                        }
                        else
                        {
                            Logger.Log(LogMode.Normal, LoggerLogType.Settings, "no need to reload settings");
                            if (onLoaded != null)
                            {
                                onLoaded();
                            }
                        }
                        break;
                    default:
                        Logger.Log(LogMode.Warning, LoggerLogType.Settings, "not setuped setting type", item.Key);
                        if (onLoaded != null)
                        {
                            onLoaded();
                        }
                        break;
                }
            }
        }, delegate (PlayFabError _error)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "can not load settings", _error.ErrorMessage);
            if (onLoaded != null)
            {
                onLoaded();
            }
        });
    }

    /// <summary>
    /// Parses each returned key and caches its raw JSON under the same key. Actor data is the
    /// exception: several keys may contribute to it, so it is gathered into one resolver and cached
    /// only after validation.
    /// </summary>
    private void LoadFullSettings(List<string> keys, SettingsVersion settingsVersion, Callbacks.EmptyCallback onLoaded)
    {
        PlayfabWrapper.ClientGetTitleData(keys, delegate (GetTitleDataResult settings)
        {
            ActorsPackResolver actorsPackResolver = new ActorsPackResolver();
            foreach (KeyValuePair<string, string> item in settings.Data)
            {
                // The value is parsed before it is cached. A later LoadFromPlayerPrefsComplete
                // feeds this exact JSON back through the same map entry.
                if (parsingMap.ContainsKey(item.Key))
                {
                    parsingMap[item.Key](item.Value);
                    SaveToPlayerPrefs(item.Key, item.Value);
                    Logger.Log(LogMode.Normal, LoggerLogType.Settings, "Read playfab settings complete. Key: ", item.Key);
                }
                else if (item.Key == "CharacterCollectionList")
                {
                    actorsPackResolver.AddCharacterCollection(item.Value);
                    Logger.Log(LogMode.Normal, LoggerLogType.Settings, "Read playfab settings complete. Key: ", "CharacterCollectionList");
                }
                else if (item.Key.StartsWith("Actors"))
                {
                    actorsPackResolver.AddActorsPack(item.Value);
                    Logger.Log(LogMode.Normal, LoggerLogType.Settings, "Read playfab settings complete. Key: ", item.Key);
                }
                else
                {
                    Logger.Log(LogMode.Warning, LoggerLogType.Settings, "not setuped setting type", item.Key);
                }
            }
            // Resolver data is applied only after CheckValidation marks it valid. When the
            // resolver reports it is not initialized, the new version is adopted directly in the
            // else branch.
            if (actorsPackResolver.IsInitialized)
            {
                actorsPackResolver.CheckValidation();
                if (actorsPackResolver.IsValid)
                {
                    // If validation fails, Actors, CharacterCollectionList, Version and the cached
                    // VersionNumber keep their old values. The other keys in this response are
                    // already parsed and cached by then.
                    CharacterCollectionList = actorsPackResolver.CharacterCollectionList;
                    Actors = actorsPackResolver.Actors;
                    actorsPackResolver.ConvertCharacteListToDictionary();
                    string collectionJson = SerializationUtils.TrySerialize(CharacterCollectionList);
                    string actorsJson = SerializationUtils.TrySerialize(Actors);
                    // VersionNumber and Version are updated only after both actor sets serialize.
                    // If either serialization is empty, the fields hold the new actors while
                    // Version keeps the old number.
                    if (!string.IsNullOrEmpty(collectionJson) && !string.IsNullOrEmpty(actorsJson))
                    {
                        SaveToPlayerPrefs("CharacterCollectionList", collectionJson);
                        SaveToPlayerPrefs("Actors", actorsJson);
                        string versionJson = SerializationUtils.TrySerialize(settingsVersion);
                        if (!string.IsNullOrEmpty(versionJson))
                        {
                            SaveToPlayerPrefs("VersionNumber", versionJson);
                        }
                        Version = settingsVersion;
                        Logger.Log(LogMode.Normal, LoggerLogType.Settings, "Save actors");
                    }
                    Logger.Log(LogMode.Normal, LoggerLogType.Settings, "Validation actors.");
                }
            }
            else
            {
                string versionJson = SerializationUtils.TrySerialize(settingsVersion);
                if (!string.IsNullOrEmpty(versionJson))
                {
                    SaveToPlayerPrefs("VersionNumber", versionJson);
                }
                Version = settingsVersion;
            }
            Logger.Log(LogMode.Normal, LoggerLogType.Settings, "--settings reloaded from server");
            if (onLoaded != null)
            {
                onLoaded();
            }
            // One PlayerPrefs.Save after onLoaded writes every key set above in a single flush.
            PlayerPrefs.Save();
        }, delegate (PlayFabError _error)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "can not load settings", _error.ErrorMessage);
            if (onLoaded != null)
            {
                onLoaded();
            }
        });
    }

    /// <summary>
    /// Resources load first so every field has a bundled value. Cached streams chosen by
    /// Version.Compare then replace the bundled values.
    /// </summary>
    private void LoadLocal(Callbacks.EmptyCallback onLoaded = null)
    {
        LoadFromResources();
        LoadFromPlayerPrefs();
        if (SettingsLoaded != null)
        {
            SettingsLoaded();
        }
        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    private void LoadFromResources()
    {
        // Version must be parsed here before LoadFromPlayerPrefs runs, because
        // LoadFromPlayerPrefsComplete compares the cached version against it.
        ParseVersion(Resources.Load<TextAsset>("Settings/Jsons/version").text);
        ParseAbilities(Resources.Load<TextAsset>("Settings/Jsons/abilities").text);
        ParseSquads(Resources.Load<TextAsset>("Settings/Jsons/squads").text);
        ParseDifficulties(Resources.Load<TextAsset>("Settings/Jsons/difficulties").text);
        ParseSquadBonus(Resources.Load<TextAsset>("Settings/Jsons/squad_bonus").text);
        ParseRollLoot(Resources.Load<TextAsset>("Settings/Jsons/roll_loot_2").text);
        ParsePayToContinue(Resources.Load<TextAsset>("Settings/Jsons/pay_to_continue").text);
        ParseShopCollection(Resources.Load<TextAsset>("Settings/Jsons/shop").text);
        ParseEsportCollection(Resources.Load<TextAsset>("Settings/Jsons/eSports").text);
        ParseDailyRewardCollection(Resources.Load<TextAsset>("Settings/Jsons/daily_rewards").text);
        ParseGameObjectivesCollection(Resources.Load<TextAsset>("Settings/Jsons/gameModeCoefs").text);
        ParseReRollCollection(Resources.Load<TextAsset>("Settings/Jsons/reroll").text);
        ParseInitialSettings(Resources.Load<TextAsset>("Settings/Jsons/initial").text);
        ParseJobs(Resources.Load<TextAsset>("Settings/Jsons/jobs").text);
        ParseJobsLootCollection(Resources.Load<TextAsset>("Settings/Jsons/jobs_loot").text);
        ParseJobsTemplatesCollection(Resources.Load<TextAsset>("Settings/Jsons/jobs_templates").text);
        ParseParcels(Resources.Load<TextAsset>("Settings/Jsons/parcels").text);
        ParseXpLevels(Resources.Load<TextAsset>("Settings/Jsons/xp_levels").text);
        ParseXpRewards(Resources.Load<TextAsset>("Settings/Jsons/xp_rewards").text);
        ParseLevelRestrictions(Resources.Load<TextAsset>("Settings/Jsons/level_restrictions").text);

        // Bundled actor data goes straight into the fields without CheckValidation, unlike the
        // server and PlayerPrefs paths.
        ActorsPackResolver actorsPackResolver = new ActorsPackResolver();
        actorsPackResolver.AddActors(Resources.Load<TextAsset>("Settings/Jsons/actors").text);
        actorsPackResolver.AddCharacterCollection(Resources.Load<TextAsset>("Settings/Jsons/collection").text);
        CharacterCollectionList = actorsPackResolver.CharacterCollectionList;
        Actors = actorsPackResolver.Actors;
        actorsPackResolver.ConvertCharacteListToDictionary();
        Logger.Log(LogMode.Normal, LoggerLogType.Settings, "Load from resources complete.");
    }

    /// <summary>
    /// ServerVersion is restored first. The cached VersionNumber, if present, then drives which
    /// other cached streams are read. With no cached VersionNumber, the bundled settings stay in
    /// place.
    /// </summary>
    private void LoadFromPlayerPrefs()
    {
        ReadFromPlayerPrefs("ServerVersion", ParseServerVersion);
        ReadFromPlayerPrefs("VersionNumber", LoadFromPlayerPrefsComplete);
    }

    private void SaveToPlayerPrefs(string key, string value)
    {
        PlayerPrefs.SetString("SettingsProvider_" + key, value);
    }

    /// <summary>
    /// Rereads from PlayerPrefs only the streams that Version.Compare lists, using the same
    /// parsingMap as the server path. Here Compare is called with true, while the server path
    /// passes false.
    /// </summary>
    private void LoadFromPlayerPrefsComplete(string json)
    {
        SettingsVersion settings;
        if (SerializationUtils.TryParse(json, out settings))
        {
            Logger.Log(LogMode.Normal, LoggerLogType.Settings, "Read settings from player prefs.");
            List<string> streamsToRead = Version.Compare(settings, true);
            ActorsPackResolver actorsPackResolver = new ActorsPackResolver();
            foreach (string item in streamsToRead)
            {
                if (parsingMap.ContainsKey(item))
                {
                    ReadFromPlayerPrefs(item, parsingMap[item]);
                }
                else if (item == "CharacterCollectionList")
                {
                    ReadFromPlayerPrefs(item, actorsPackResolver.AddCharacterCollection);
                }
                else if (item == "Actors")
                {
                    ReadFromPlayerPrefs(item, actorsPackResolver.AddActors);
                }
                else
                {
                    Logger.Log(LogMode.Warning, LoggerLogType.Settings, "not setuped setting type", item);
                }
            }
            if (actorsPackResolver.IsInitialized)
            {
                actorsPackResolver.CheckValidation();
                if (actorsPackResolver.IsValid)
                {
                    CharacterCollectionList = actorsPackResolver.CharacterCollectionList;
                    Actors = actorsPackResolver.Actors;
                    actorsPackResolver.ConvertCharacteListToDictionary();
                    Version = settings;
                    Logger.Log(LogMode.Normal, LoggerLogType.Settings, "Validation actors.");
                }
                else
                {
                    Logger.Log(LogMode.Error, LoggerLogType.Settings, "Validation actors.");
                }
            }
            else
            {
                // With no actor data involved, the cached version is adopted as it is.
                Version = settings;
            }
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "Read settings from player prefs.");
        }
    }

    /// <summary>
    /// Returns true when a non-empty value was found and handed to parseAction, whether or not the
    /// parse succeeded. A missing key reads as the empty default and returns false.
    /// </summary>
    private bool ReadFromPlayerPrefs(string key, Action<string> parseAction)
    {
        string savedJson = PlayerPrefs.GetString("SettingsProvider_" + key, string.Empty);
        if (!string.IsNullOrEmpty(savedJson) && parseAction != null)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.Settings, "Read from playerprefs complete. Key: ", key);
            parseAction(savedJson);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Because each field is passed as out, TryParse assigns it on every call, including a failed
    /// one. The methods below run their post-processing step only when TryParse reports success.
    /// </summary>
    private void ParseVersion(string json)
    {
        SerializationUtils.TryParse(json, out Version);
    }

    private void ParseServerVersion(string json)
    {
        SerializationUtils.TryParse(json, out ServerVersion);
    }

    private void ParseAbilities(string json)
    {
        if (SerializationUtils.TryParse(json, out Abilities))
        {
            Abilities.ConvertListToDictionary();
        }
    }

    private void ParseSquadBonus(string json)
    {
        if (SerializationUtils.TryParse(json, out SquadsBonus))
        {
            SquadsBonus.ConvertListToDictionary();
        }
    }

    private void ParseSquads(string json)
    {
        if (SerializationUtils.TryParse(json, out Squads))
        {
            Squads.Prepare();
        }
    }

    /// <summary>
    /// Difficulties, GameObjectivesCollection, ReRollCollection and InitialSetting are stored as
    /// parsed, with no post-processing step.
    /// </summary>
    private void ParseDifficulties(string json)
    {
        SerializationUtils.TryParse(json, out Difficulties);
    }

    private void ParseRollLoot(string json)
    {
        if (SerializationUtils.TryParse(json, out RollLoot))
        {
            RollLoot.CacheData();
        }
    }

    private void ParsePayToContinue(string json)
    {
        if (SerializationUtils.TryParse(json, out PayToContinue))
        {
            PayToContinue.Prepare();
        }
    }

    private void ParseShopCollection(string json)
    {
        if (SerializationUtils.TryParse(json, out ShopCollection))
        {
            ShopCollection.ConvertToDictionary();
        }
    }

    private void ParseEsportCollection(string json)
    {
        if (SerializationUtils.TryParse(json, out ESportCollection))
        {
            ESportCollection.ConvertToDictionary();
        }
    }

    private void ParseDailyRewardCollection(string json)
    {
        if (SerializationUtils.TryParse(json, out DailyRewardCollection))
        {
            DailyRewardCollection.Convert();
        }
    }

    private void ParseGameObjectivesCollection(string json)
    {
        SerializationUtils.TryParse(json, out GameObjectivesCollection);
    }

    private void ParseReRollCollection(string json)
    {
        SerializationUtils.TryParse(json, out ReRollCollection);
    }

    private void ParseInitialSettings(string json)
    {
        SerializationUtils.TryParse(json, out InitialSetting);
    }

    private void ParseJobs(string json)
    {
        if (SerializationUtils.TryParse(json, out Jobs))
        {
            Jobs.ConvertToDictionary();
        }
    }

    private void ParseJobsLootCollection(string json)
    {
        if (SerializationUtils.TryParse(json, out JobsLootCollection))
        {
            JobsLootCollection.ConvertToDictionary();
        }
    }

    private void ParseJobsTemplatesCollection(string json)
    {
        if (SerializationUtils.TryParse(json, out JobsTemplatesCollection))
        {
            JobsTemplatesCollection.ConvertToDictionary();
        }
    }

    private void ParseParcels(string json)
    {
        if (SerializationUtils.TryParse(json, out ParcelsConfig))
        {
            ParcelsConfig.ConvertToDictionary();
        }
    }

    private void ParseLevelRestrictions(string json)
    {
        if (SerializationUtils.TryParse(json, out LevelRestrictions))
        {
            LevelRestrictions.ConvertToDictionary();
        }
    }

    private void ParseXpLevels(string json)
    {
        if (SerializationUtils.TryParse(json, out XpLevelsConfig))
        {
            XpLevelsConfig.ConvertToDictionary();
        }
    }

    private void ParseXpRewards(string json)
    {
        if (SerializationUtils.TryParse(json, out XpRewardsConfig))
        {
            XpRewardsConfig.ConvertToDictionary();
        }
    }
}
