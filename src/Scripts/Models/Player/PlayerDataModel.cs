/*
 * Keeps a player's saved state and converts it to and from a flat map of string keys to JSON
 * strings. PlayerDataModel owns a common block (name, token, cash, tickets, experience, roll data)
 * plus separate keepers for characters, parcels, achievements, e-sports, redeem codes and jobs.
 * LoadFromDict rebuilds these parts from the map, while SavePlayerToSave and
 * CharacterDictionaryToSave produce it, with characters split over numbered keys. Changes to cash,
 * tickets, experience and parcels are reported through static events. PlayerTicketsKeeper keeps a
 * list for serialization and a dictionary for lookups, so ConvertToDictionary must run after
 * loading before ticket lookups work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scripts.Core.Types;
using Scripts.Extensions;
using Scripts.Models.Settings.XpLevels;

#region cloudscripts

public class PlayerDataModel
{
    #region constants

    /// <summary>
    /// LoadFromDict matches these keys exactly, except CHARACTERS_KEY, which it matches as a
    /// substring because character chunks are saved as CHARACTERS_KEY followed by a chunk index.
    /// </summary>
    public const string COMMON_KEY = "##COMMON";
    public const string CHARACTERS_KEY = "##CHARACTERS_";
    public const string CHARACTERS_KEY_LOCAL_COUNT = "##DICT_CHARACTERS_COUNT";
    public const string PARCELS_KEY = "##PARCELS";

    public const string ACHIEVEMENTS_KEY = "##ACHIEVEMENTS";
    public const string ESPORTS_KEY = "##ESPORTS";
    public const string ESPORTS_RAITING_KEY = "##ESPORTS_RAITING";
    public const string REDEEMS_USED = "##USED_REDEEMS";
    public const string ACTIVE_JOBS = "##ACTIVE_JOBS";

    #endregion


    #region fields


    /// <summary>
    /// Backing store for Name, AccessToken, Cash, SelectedCharacters, Tickets and DailyRewardModel,
    /// which all read and write through it; assigning PlayerDataModelCommon swaps all of them at
    /// once.
    /// </summary>
    private PlayerDataModelCommon playerDataModelCommon;

    public PlayerCharactersKeeper Characters;
    public PlayerParcelsKeeper Parcels;
    public AchievemntsHolder Achievements;
    public ESportsHolder ESports;
    public ESportsRaiting ESportsRaiting;
    public UsedRedems UsedRedemCodes;
    public Scripts.Models.Player.Jobs.JobsKeeperModel Jobs { get; private set; }

    #endregion


    /// <summary>
    /// playerDataModelCommon is created first because the Name, AccessToken and SelectedCharacters
    /// setters below write into it; each new instance gets a fresh GUID-based name and token.
    /// </summary>
    public PlayerDataModel()
    {
        playerDataModelCommon = new PlayerDataModelCommon();

        var userId = Guid.NewGuid().ToString();
        Name = $"player-{userId}";
        AccessToken = $"player-{userId}-{"!!@#TOCKEN"}";
        SelectedCharacters = new SelectedCharactersCollection();

        Characters = new PlayerCharactersKeeper();
        Parcels = new PlayerParcelsKeeper();

        Achievements = new AchievemntsHolder();
        Achievements.Achievements = Scripts.Services.Achievements.AchievementManager.GetEmptyModels();
        ESports = new ESportsHolder();
        ESportsRaiting = new ESportsRaiting();
        UsedRedemCodes = new UsedRedems();

        Jobs = new Scripts.Models.Player.Jobs.JobsKeeperModel();
    }

    public PlayerDataModelCommon PlayerDataModelCommon
    {
        get { return playerDataModelCommon; }
        set { playerDataModelCommon = value; }
    }

    public string Name
    {
        get { return playerDataModelCommon.Name; }
        set { playerDataModelCommon.Name = value; }
    }

    public string AccessToken
    {
        get { return playerDataModelCommon.AccessToken; }
        set { playerDataModelCommon.AccessToken = value; }
    }

    public Cash Cash
    {
        // The getter wraps the stored value in a new Cash through its constructor, while the
        // setter stores the given value directly.
        get { return new Cash(playerDataModelCommon.Cash); }
        set { playerDataModelCommon.Cash = value; }
    }

    public SelectedCharactersCollection SelectedCharacters
    {
        get { return playerDataModelCommon.SelectedCharactersCollection; }
        set { playerDataModelCommon.SelectedCharactersCollection = value; }
    }

    /// <summary>
    /// These events are static, so they are shared by every instance; WalletUpdatedEvent raises
    /// both wallet events, and callers pass null for whichever of cash or tickets they are not
    /// reporting.
    /// </summary>
    public static event Action<Cash, PlayerTicketsKeeper> WalletUpdateEvent;

    public static event Action<Cash, PlayerTicketsKeeper, AddRewardReason> ReasonableWalletUpdateEvent;

    public static event Action<AddRewardReason> ExperienceUpdateEvent;

    public static event Action<int, int> LevelUpdateEvent;

    public static event Action AccountLoadEvent;

    public PlayerTicketsKeeper Tickets
    {
        get { return playerDataModelCommon.Tickets; }
        set { playerDataModelCommon.Tickets = value; }
    }
    public DailyRewardModel DailyRewardModel
    {
        get { return playerDataModelCommon.DailyRewardModel; }
        set { playerDataModelCommon.DailyRewardModel = value; }
    }

    /// <summary>
    /// Rebuilds a model from the saved map. Each part starts from modelToUpdate's object, or a
    /// fresh default when modelToUpdate is null, and is replaced only when its key is present and
    /// parses, so parts whose keys are absent keep their earlier values. Character chunks are
    /// merged into the existing keeper through AddPartOfPlayfabNode rather than replacing it.
    /// Parcels starts as null when modelToUpdate is null and stays null unless PARCELS_KEY is
    /// present.
    /// </summary>
    public static PlayerDataModel LoadFromDict(
        Dictionary<string, string> data, PlayerDataModel modelToUpdate)
    {
        var newPlayerDataModelCommon =
            (modelToUpdate == null) ? new PlayerDataModelCommon() : modelToUpdate.PlayerDataModelCommon;
        var newPlayerCharacterKeeper =
            (modelToUpdate == null) ? new PlayerCharactersKeeper() : modelToUpdate.Characters;
        var newParcelKeeper =
            (modelToUpdate == null) ? null : modelToUpdate.Parcels;
        var newAchievmentsHolder =
            (modelToUpdate == null) ? new AchievemntsHolder {Achievements = Scripts.Services.Achievements.AchievementManager.GetEmptyModels() } : modelToUpdate.Achievements;
        var newESportHolder =
            (modelToUpdate == null) ? new ESportsHolder() : modelToUpdate.ESports;
        var newESportRaitingHolder =
            (modelToUpdate == null) ? new ESportsRaiting() : modelToUpdate.ESportsRaiting;
        // Unlike the other parts, UsedRedemCodes and Jobs also fall back to new objects when the
        // existing model holds null for them.
        var newUsedRedemes =
            (modelToUpdate == null || modelToUpdate.UsedRedemCodes == null) ? new UsedRedems() : modelToUpdate.UsedRedemCodes;
        var newJobsKeeper =
            (modelToUpdate == null || modelToUpdate.Jobs == null) ? new Scripts.Models.Player.Jobs.JobsKeeperModel() : modelToUpdate.Jobs;

        foreach (var keyValuePair in data)
        {
            // Matching with Contains lets every numbered chunk key reach this branch; empty values
            // are skipped, and a chunk that fails to parse is logged without stopping the loop.
            if (keyValuePair.Key.Contains(CHARACTERS_KEY))
            {
                try
                {
                    if (!String.IsNullOrEmpty(keyValuePair.Value))
                    {
                        var charactersPart = UnityEngine.JsonUtility.FromJson<PlayerCharactersKeeperPart>(keyValuePair.Value);
                        newPlayerCharacterKeeper.AddPartOfPlayfabNode(charactersPart.CharactersPart);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(LogMode.Error, LoggerLogType.Parsing, new object[]{"can not parse data from playerprefs ", keyValuePair.Key, " error = ", e.Message});
                }
            }
            else
            {
                // When one key fails to parse, it is logged with its raw value and its part keeps
                // the value it had before, so the remaining keys still load.
                try
                {
                    switch (keyValuePair.Key)
                    {
                        case ACHIEVEMENTS_KEY:
                            newAchievmentsHolder = UnityEngine.JsonUtility.FromJson<AchievemntsHolder>(keyValuePair.Value);
                            break;
                        case COMMON_KEY:
                            newPlayerDataModelCommon = UnityEngine.JsonUtility.FromJson<PlayerDataModelCommon>(keyValuePair.Value);
                            // Rebuilds the ticket lookup from the freshly parsed list before
                            // listeners receive the loaded cash and tickets.
                            newPlayerDataModelCommon.ConvertToDictionary();
                            WalletUpdatedEvent(newPlayerDataModelCommon.Cash, newPlayerDataModelCommon.Tickets);
                            break;
                        case PARCELS_KEY:
                            newParcelKeeper = UnityEngine.JsonUtility.FromJson<PlayerParcelsKeeper>(keyValuePair.Value);
                            break;
                        case ESPORTS_KEY:
                            newESportHolder = UnityEngine.JsonUtility.FromJson<ESportsHolder>(keyValuePair.Value);
                            break;
                        case ESPORTS_RAITING_KEY:
                            newESportRaitingHolder = UnityEngine.JsonUtility.FromJson<ESportsRaiting>(keyValuePair.Value);
                            break;
                        case REDEEMS_USED:
                            newUsedRedemes = UnityEngine.JsonUtility.FromJson<UsedRedems>(keyValuePair.Value);
                            break;
                        case ACTIVE_JOBS:
                            newJobsKeeper = UnityEngine.JsonUtility.FromJson<Scripts.Models.Player.Jobs.JobsKeeperModel>(keyValuePair.Value);
                            break;
                        default:
                            Logger.Log(LogMode.Error, LoggerLogType.Parsing, new object[] {$"{keyValuePair} strange key in playerModelData"});
                            break;
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(LogMode.Error, LoggerLogType.Parsing, new object[]{"can not parse data from playerprefs ", keyValuePair.Key, " error = ", e.StackTrace, " \n --- \n", keyValuePair.Value});
                }
            }
        }

        // Both run after every key is processed, so the character keeper sees all merged chunks
        // and the ticket lookup matches the final common block, including when COMMON_KEY was
        // absent and the earlier or default block was kept.
        newPlayerCharacterKeeper.ConvertToDictionary();
        newPlayerDataModelCommon.ConvertToDictionary();

        // The object initializer runs after the constructor, so the GUID name, token and empty
        // achievements created there are replaced by the loaded parts.
        return new PlayerDataModel()
        {
            PlayerDataModelCommon = newPlayerDataModelCommon,
            Characters = newPlayerCharacterKeeper,
            Parcels = newParcelKeeper,
            Achievements = newAchievmentsHolder,
            ESports = newESportHolder,
            ESportsRaiting = newESportRaitingHolder,
            UsedRedemCodes = newUsedRedemes,
            Jobs = newJobsKeeper ?? new Scripts.Models.Player.Jobs.JobsKeeperModel()
        };
    }

    /// <summary>
    /// Writes every non-character part on each save, unlike loading, which skips absent keys;
    /// characters are written by CharacterDictionaryToSave.
    /// </summary>
    public static Dictionary<string, string> SavePlayerToSave(PlayerDataModel playerToSave)
    {
        var toSave = new Dictionary<string, string>
        {
            {COMMON_KEY, UnityEngine.JsonUtility.ToJson(playerToSave.PlayerDataModelCommon)},
            {PARCELS_KEY, UnityEngine.JsonUtility.ToJson(playerToSave.Parcels)},
            {ACHIEVEMENTS_KEY, UnityEngine.JsonUtility.ToJson(playerToSave.Achievements)},
            {ESPORTS_KEY, UnityEngine.JsonUtility.ToJson(playerToSave.ESports)},
            {ESPORTS_RAITING_KEY, UnityEngine.JsonUtility.ToJson(playerToSave.ESportsRaiting)},
            {REDEEMS_USED, UnityEngine.JsonUtility.ToJson(playerToSave.UsedRedemCodes)},
            {ACTIVE_JOBS, UnityEngine.JsonUtility.ToJson(playerToSave.Jobs)},
        };
        return toSave;
    }

    public static Dictionary<string, string> CharacterDictionaryToSave(PlayerDataModel playerToSave)
    {
        // Number of chunks, rounded up: if CHARACTERS_IN_PLAYFAB_NODE were 10, 25 characters would
        // give CeilToInt(2.5) = 3 keys ending in 0, 1 and 2, and zero characters would write no
        // keys.
        int maxDictionaryCount = UnityEngine.Mathf.CeilToInt(playerToSave.Characters.Characters.Count / (float)PlayerCharactersKeeper.CHARACTERS_IN_PLAYFAB_NODE);
        var toSave = new Dictionary<string, string>();

        for (int i = 0; i < maxDictionaryCount; i++)
        {
            string key = string.Format("{0}{1}", CHARACTERS_KEY, i);
            // Chunk i starts at character index i times CHARACTERS_IN_PLAYFAB_NODE.
            var obj = new PlayerCharactersKeeperPart
            {
                CharactersPart = playerToSave.Characters.GetPartOfPlayfabNode(i * PlayerCharactersKeeper.CHARACTERS_IN_PLAYFAB_NODE)
            };
            string value = UnityEngine.JsonUtility.ToJson(obj);
            toSave.Add(key, value);
        }

        return toSave;
    }

    /// <summary>
    /// Grants the starting squad, coins, gems, ESport_1 tickets, parcels and e-sport rank from the
    /// initial settings, then saves locally. Characters and parcels are added without posting their
    /// events, and cash is added to the common block directly, so no wallet event fires for it,
    /// while AddTickets still raises one.
    /// </summary>
    public void FirstStartInitialization()
    {
        foreach (string actorId in Singleton<SettingsProvider>.Instance.InitialSetting.InitialSquadMembers)
        {
            Characters.OpenCharacter(actorId, postEvent: false);
        }
        playerDataModelCommon.Cash += new Cash(Singleton<SettingsProvider>.Instance.InitialSetting.Coins,
            Singleton<SettingsProvider>.Instance.InitialSetting.Gems);
        playerDataModelCommon.Tickets.AddTickets(TicketType.ESport_1, Singleton<SettingsProvider>.Instance.InitialSetting.Tickets);
        foreach (var parcel in Singleton<SettingsProvider>.Instance.InitialSetting.Parcels)
        {
            Parcels.Add(parcel.ContainerName, AddRewardReason.FirstStart, parcel.count, false);
        }

        foreach (var raiting in ESportsRaiting.Raitings)
        {
            raiting.eSportRaiting = Singleton<SettingsProvider>.Instance.InitialSetting.InitialEsportRank;
        }

        InventoryManager.SaveLocal();
    }

    /// <summary>
    /// Opens every configured actor with events, gives 100 of each of the ESport_1 to ESport_4
    /// ticket types through InventoryManager, then saves everything.
    /// </summary>
    public void DebugInitialization()
    {
        foreach (ActorModel actor in Singleton<SettingsProvider>.Instance.Actors.ListOfActors)
        {
            Characters.OpenCharacter(actor.ID, postEvent: true);
        }
        InventoryManager.AddTickets(TicketType.ESport_1, 100);
        InventoryManager.AddTickets(TicketType.ESport_2, 100);
        InventoryManager.AddTickets(TicketType.ESport_3, 100);
        InventoryManager.AddTickets(TicketType.ESport_4, 100);
        InventoryManager.SaveAll();
    }

    public int SetTournamentPoints(ESportTournamentResult tournamenrResult)
    {
        return ESportsRaiting.AddRaiting(tournamenrResult.ScorePoints, tournamenrResult.TournamentId);
    }

    /// <summary>
    /// Applies tickets, parcels, cash and experience in that order. The parcel list raises one
    /// OnParcelCountChanged for the whole list, and AddXp comes last and, when xp is positive,
    /// calls SaveAll after the other parts are applied.
    /// </summary>
    public void AddAwardModel(AwardModel modelToAdd, AddRewardReason reason = AddRewardReason.Reward)
    {
        Tickets.AddTickets(modelToAdd.tickets);
        Parcels.Add(modelToAdd.parcels, reason);
        AddCash(new Cash(modelToAdd.coinsAward, modelToAdd.gemsAward), reason);
        AddXp(modelToAdd.xp, reason);
    }

    public bool HasCash(Cash cash)
    {
        return playerDataModelCommon.Cash >= cash;
    }

    public bool HasRequiredLevel(int requiredLevel)
    {
        // Levels at or below the current one pass: a player at level 5 passes a requirement of 5
        // but not 6.
        return requiredLevel <= playerDataModelCommon.PlayerExperience.Level;
    }

    /// <summary>
    /// Reports the new total with the given reason; the job event fires only for positive coins, so
    /// gems alone do not count toward earning objectives.
    /// </summary>
    public void AddCash(Cash cash, AddRewardReason reason)
    {
        playerDataModelCommon.Cash += cash;
        WalletUpdatedEvent(playerDataModelCommon.Cash, null, reason);
        if (cash.Coins > 0)
        {
            EventsSystem.ProccessEvent(new Scripts.Services.Jobs.Providers.Objective.Events.EarnCashOngoingJobEvent(){Count = cash.Coins, Reason = reason});
        }
    }

    /// <summary>
    /// Adds experience, asks XpLevelsConfig for the level matching the new total, and raises the
    /// level only when that level is higher. Example: at level 3, if the new total maps to level 5,
    /// TrySetLevel sets 5, LevelUpEvent carries 5 and LevelUpdateEvent gets (3, 5); if it maps to 3
    /// or lower, the level stays. Zero or negative xp returns before any save or event.
    /// </summary>
    public void AddXp(int xp, AddRewardReason reason)
    {
        UnityEngine.Debug.Log("AddXp:: " + xp);
        
        if (xp <= 0)
        {
            return;
        }
        PlayerDataModelCommon.PlayerExperience.Add(xp);
        int experience = PlayerDataModelCommon.PlayerExperience.Experience;
        var levelConfigModel = Singleton<SettingsProvider>.Instance.XpLevelsConfig.GetLevelByXp(experience);
        // Read before TrySetLevel so LevelUpdateEvent can report the old level next to the new
        // one.
        int playerCurrentLevel = PlayerDataModelCommon.PlayerExperience.Level;
        bool isLevelIncreased = PlayerDataModelCommon.PlayerExperience.TrySetLevel(levelConfigModel.Level);
        if (isLevelIncreased)
        {

            EventsSystem.ProccessEvent(new Scripts.Services.Achievements.Events.LevelUpEvent()
            {
                Level = PlayerDataModelCommon.PlayerExperience.Level
            });

            LevelUpdateEvent.SafeInvoke(playerCurrentLevel, PlayerDataModelCommon.PlayerExperience.Level);
        }
        // Saves and notifies on every positive gain, whether or not the level changed.
        Singleton<PlayerData>.Instance.SaveAll();
        ExperienceUpdateEvent.SafeInvoke(reason);
    }

    /// <summary>
    /// Reports each spent currency to AppsFlyer with the remaining balance and the amount spent,
    /// then raises the wallet event without a reason.
    /// </summary>
    public void RemoveCash(Cash cash)
    {
        playerDataModelCommon.Cash -= cash;
        if (cash.coins > 0)
        {
            Scripts.Services.AppsFlyer.AppsFlyerService.CoinsUsed(playerDataModelCommon.Cash.coins, cash.coins);
        }
        if (cash.gems > 0)
        {
            Scripts.Services.AppsFlyer.AppsFlyerService.GemUsed(playerDataModelCommon.Cash.gems, cash.gems);
        }
        WalletUpdatedEvent(playerDataModelCommon.Cash, null);
    }

    public static void AccountLoadedEvent()
    {
        AccountLoadEvent.SafeInvoke();
    }

    /// <summary>
    /// The event that carries a reason gets Undeffined when none is passed, as happens in
    /// RemoveCash and the tickets keeper.
    /// </summary>
    public static void WalletUpdatedEvent(Cash newCash, PlayerTicketsKeeper ticketsKeeper, AddRewardReason reason = AddRewardReason.Undeffined)
    {
        WalletUpdateEvent.SafeInvoke(newCash, ticketsKeeper);
        ReasonableWalletUpdateEvent.SafeInvoke(newCash, ticketsKeeper, reason);
    }
}

/// <summary>
/// Serialized block saved under COMMON_KEY; the constructor gives every field a non-null default,
/// and GetPlayerDataRollLevelModel still replaces a null PlayerDataRollModel before using it.
/// </summary>
[Serializable]
public class PlayerDataModelCommon
{
    public string Name;
    public string AccessToken;
    public Cash Cash;
    public SelectedCharactersCollection SelectedCharactersCollection;
    public PlayerTicketsKeeper Tickets;
    public DailyRewardModel DailyRewardModel;
    public PlayerDataAccountModel PlayerDataAccountModel;
    public PlayerDataRollModel PlayerDataRollModel;
    public Scripts.Models.Player.PlayerExperienceModel PlayerExperience;

    public PlayerDataModelCommon()
    {
        Name = String.Empty;
        AccessToken = String.Empty;
        Cash = new Cash();
        SelectedCharactersCollection = new SelectedCharactersCollection();
        Tickets = new PlayerTicketsKeeper();

        DailyRewardModel = new DailyRewardModel();

        PlayerDataAccountModel = new PlayerDataAccountModel();
        PlayerDataRollModel = new PlayerDataRollModel();
        PlayerExperience = new Scripts.Models.Player.PlayerExperienceModel();
    }

    /// <summary>
    /// Of this block's parts, only the tickets need their lookup rebuilt; call it after
    /// deserializing the block.
    /// </summary>
    public void ConvertToDictionary()
    {
        Tickets.ConvertToDictionary();
    }

    public PlayerDataRollLevelModel GetPlayerDataRollLevelModel(string levelName)
    {
        if (PlayerDataRollModel == null)
        {
            PlayerDataRollModel = new PlayerDataRollModel();
        }

        return PlayerDataRollModel.GetPlayerDataRollLevelModel(levelName);
    }
}

/// <summary>
/// Per-level roll record, found by LevelName, with every counter starting at zero.
/// </summary>
[Serializable]
public class PlayerDataRollLevelModel
{
    public string LevelName;
    public int Count;
    public int Difficulty;
    public int GameObjective;
    public int Loot;

    public PlayerDataRollLevelModel(string _levelName)
    {
        LevelName = _levelName;
        Count = 0;
        Difficulty = 0;
        GameObjective = 0;
        Loot = 0;
    }
}

[Serializable]
public class PlayerDataRollModel
{
    public List<PlayerDataRollLevelModel> RollLevelsData;

    public PlayerDataRollModel()
    {
        RollLevelsData = new List<PlayerDataRollLevelModel>();
    }

    /// <summary>
    /// Searches linearly for an exact, case-sensitive LevelName match and, if there is none,
    /// appends and returns a new zeroed record, so repeated calls for one name return the same
    /// object without adding duplicates.
    /// </summary>
    public PlayerDataRollLevelModel GetPlayerDataRollLevelModel(string _levelName)
    {
        if (RollLevelsData == null)
        {
            RollLevelsData = new List<PlayerDataRollLevelModel>();
        }

        for (int i = 0; i < RollLevelsData.Count; i++)
        {
            PlayerDataRollLevelModel data = RollLevelsData[i];

            if (data.LevelName == _levelName)
            {
                return data;
            }
        }

        PlayerDataRollLevelModel newDataModel = new PlayerDataRollLevelModel(_levelName);
        RollLevelsData.Add(newDataModel);
        return newDataModel;
    }
}

/// <summary>
/// Parcels the player holds, one entry per container name with a count; adding a name that already
/// exists increases its count.
/// </summary>
[Serializable]
public class PlayerParcelsKeeper
{
    #region fields

    public List<ParcelModel> Parcels;

    #endregion

    #region Events

    /// <summary>
    /// Static, so listeners hear changes from any keeper instance; adding a single parcel can raise
    /// it, and adding a list raises it once.
    /// </summary>
    public static event Action<AddRewardReason> OnParcelCountChanged;

    #endregion
    /// <summary>
    /// Static flag shared by every instance; constructing any keeper resets it to false.
    /// </summary>
    public static bool IsWaitingParcel { get; private set; }

    public PlayerParcelsKeeper()
    {
        Parcels = new List<ParcelModel>();
        IsWaitingParcel = false;
    }

    /// <summary>
    /// Adds each parcel without its own event, then raises one event for the whole list, even when
    /// the list is empty.
    /// </summary>
    public void Add(List<ParcelModel> parcels, AddRewardReason reason)
    {
        foreach (var parcel in parcels)
        {
            Add(parcel.ContainerName, reason, parcel.count, false);
        }

        if (OnParcelCountChanged != null)
        {
            OnParcelCountChanged(reason);
        }
    }

    /// <summary>
    /// Matches the container name exactly; an existing entry gets count added, otherwise a new
    /// entry is appended, so adds through this method keep at most one entry per name.
    /// </summary>
    public void Add(string containerName, AddRewardReason reason, int count = 1, bool sendParcelChangeEvent = true)
    {
        var existedParcel = Parcels.FirstOrDefault(p => p.ContainerName.Equals(containerName));
        if (existedParcel != null)
        {
            existedParcel.count += count;
        }
        else
        {
            Parcels.Add(new ParcelModel() { ContainerName = containerName, count = count });
        }

        if (sendParcelChangeEvent && OnParcelCountChanged != null)
        {
            OnParcelCountChanged(reason);
        }
    }

    /// <summary>
    /// Returns null on an empty list, otherwise the earliest entry still present.
    /// </summary>
    public ParcelModel GetFirst()
    {
        if (Parcels.Count == 0)
        {
            return null;
        }

        return Parcels[0];
    }

    /// <summary>
    /// Drops the whole entry whatever its count and raises no change event; a missing name only
    /// logs a warning.
    /// </summary>
    public void RemoveAll(string containerName)
    {
        var existedParcel = Parcels.FirstOrDefault(p => p.ContainerName.Equals(containerName));
        if (existedParcel == null)
        {
            Logger.LogWarning(new object[]{"remove not exist parcel"});
        }
        else
        {
            Parcels.Remove(existedParcel);
        }
    }

    /// <summary>
    /// Takes one from the named entry and removes the entry once its count is one or less, raising
    /// the change event with Delete. An empty list or a missing name logs a warning and raises
    /// nothing. Example: a count of 3 becomes 2, and a count of 1 removes the entry.
    /// </summary>
    public void Remove(string containerName)
    {
        if (Parcels.Count == 0)
        {
            Logger.LogWarning(new object[]{"remove not exist parcel"});
            return;
        }

        var existedParcel = Parcels.FirstOrDefault(p => p.ContainerName.Equals(containerName));
        if (existedParcel == null)
        {
            Logger.LogWarning(new object[]{"remove not exist parcel"});
            return;
        }
        else
        {
            if (existedParcel.count > 1)
            {
                existedParcel.count--;
            }
            else
            {
                Parcels.Remove(existedParcel);
            }
        }

        if (OnParcelCountChanged != null)
        {
            OnParcelCountChanged(AddRewardReason.Delete);
        }
    }

    /// <summary>
    /// Total of all counts, not the number of entries: entries with counts 2 and 3 give 5.
    /// </summary>
    public int Count
    {
        get { return Parcels.Sum(p => p.count); }
    }

    public static void SetWaitingParcel(bool value)
    {
        UnityEngine.Debug.Log("SetWaitingParcel: " + value);
        IsWaitingParcel = value;
    }
}

namespace Scripts.Models.Player
{
    /// <summary>
    /// Experience is a running total and Level starts at 1; Add never changes the level, which only
    /// TrySetLevel or Reset do.
    /// </summary>
    [Serializable]
    public class PlayerExperienceModel
    {
        public int Experience;

        public int Level = 1;

        public event Action ExperienceChangeEvent;

        public event Action LevelUpEvent;
        
        public event Action ResetEvent;

        /// <summary>
        /// Only raises the level: 4 to 6 sets it and returns true, while 6 to 4 or 6 to 6 returns
        /// false and fires nothing.
        /// </summary>
        public bool TrySetLevel(int level)
        {
            if (Level != level && level > Level)
            {
                Level = level;
                LevelUpEvent.SafeInvoke();
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Zero or negative xp is ignored without an event.
        /// </summary>
        public void Add(int xp)
        {
            if (xp <= 0)
            {
                return;
            }

            Experience += xp;

            ExperienceChangeEvent.SafeInvoke();
        }

        /// <summary>
        /// Fires the experience, level-up and reset events in that order, so level-up listeners
        /// also run on a reset.
        /// </summary>
        public void Reset()
        {
            Experience = 0;
            Level = 1;
            ExperienceChangeEvent.SafeInvoke();
            LevelUpEvent.SafeInvoke();
            ResetEvent.SafeInvoke();
        }
    }
}

/// <summary>
/// Tickets is the serialized list, and ticketsDictionary indexes the same TicketModel objects by
/// type, so a count changed through one is seen through the other.
/// </summary>
[Serializable]
public class PlayerTicketsKeeper
{
    public List<TicketModel> Tickets;

    /// <summary>
    /// Lookups, HasTickets, UseTickets and AddTickets all rely on this matching Tickets;
    /// ConvertToDictionary rebuilds it after loading.
    /// </summary>
    private Dictionary<TicketType, TicketModel> ticketsDictionary;

    public PlayerTicketsKeeper()
    {
        Tickets = new List<TicketModel>();
        ticketsDictionary = new Dictionary<TicketType, TicketModel>();
    }

    /// <summary>
    /// Each ticket in the list raises its own wallet event.
    /// </summary>
    public void AddTickets(List<TicketModel> _tickets)
    {
        foreach (var ticket in _tickets)
        {
            AddTickets(ticket.Type, ticket.Count);
        }
    }

    /// <summary>
    /// An existing type has its count increased; a new type gets one object added to both the list
    /// and the dictionary. The wallet event is raised with null cash on every call, including for a
    /// count of zero.
    /// </summary>
    public void AddTickets(TicketType _type, int _count)
    {
        if (ticketsDictionary.ContainsKey(_type))
        {
            TicketModel findedTickets = ticketsDictionary[_type];
            findedTickets.AddTicket(_count);
        }
        else
        {
            TicketModel newTickets = new TicketModel();
            newTickets.Type = _type;
            newTickets.Count = _count;

            Tickets.Add(newTickets);
            ticketsDictionary.Add(_type, newTickets);
        }

        PlayerDataModel.WalletUpdatedEvent(null, this);
    }

    public int GetTicketsCount(TicketType _ticketType)
    {
        if (ticketsDictionary.ContainsKey(_ticketType))
        {
            TicketModel findedTickets = ticketsDictionary[_ticketType];
            return findedTickets.Count;
        }
        return 0;
    }

    /// <summary>
    /// An unknown type reports false, even for a count of zero.
    /// </summary>
    public bool HasTickets(TicketType _type, int _count)
    {
        if (ticketsDictionary.ContainsKey(_type))
        {
            TicketModel findedTickets = ticketsDictionary[_type];
            return findedTickets.HasTickets(_count);
        }

        return false;
    }

    /// <summary>
    /// Deducts only when there are enough tickets and raises the wallet event only on success; an
    /// unknown type returns false.
    /// </summary>
    public bool UseTickets(TicketType _type, int _count)
    {
        if (ticketsDictionary.ContainsKey(_type))
        {
            TicketModel findedTickets = ticketsDictionary[_type];
            bool result = findedTickets.UseTickets(_count);
            if (result)
            {
                PlayerDataModel.WalletUpdatedEvent(null, this);
            }

            return result;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the index from the list; the first entry of each type wins, and later duplicates
    /// are logged and stay in the list but are never reached through lookups.
    /// </summary>
    public void ConvertToDictionary()
    {
        ticketsDictionary.Clear();

        if (Tickets != null)
        {
            for (int i = 0; i < Tickets.Count; i++)
            {
                TicketModel ticket = Tickets[i];
                TicketType ticketType = ticket.Type;
                if (!ticketsDictionary.ContainsKey(ticketType))
                {
                    ticketsDictionary.Add(ticketType, ticket);
                }
                else
                {
                    Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, new object[] {"PlayerTicketsKeeper.ConvertToDictionary. Tickets list has dublication ticket"});
                }
            }
        }
    }
}

[Serializable]
public class TicketModel
{
    #region fields

    public TicketType Type;
    public int Count;

    #endregion

    public string Name
    {
        get { return GetName(Type); }
    }

    public void AddTicket(int _count)
    {
        Count += _count;
    }

    public bool HasTickets(int _count)
    {
        if (Count >= _count)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Example: with Count 5, UseTickets(3) leaves 2 and returns true, and UseTickets(6) returns
    /// false and leaves 5.
    /// </summary>
    public bool UseTickets(int _count)
    {
        if (HasTickets(_count))
        {
            Count -= _count;
            return true;
        }

        return false;
    }

    public static TicketType GetRandomTicketType()
    {
        // Integer Random.Range excludes its upper bound, so the cast value is between 0 and 10
        // inclusive.
        return (TicketType)UnityEngine.Random.Range(0, 11);
    }

    public static string GetName(TicketType _type)
    {
        // The localization key is the name of StringKey.TICKET_ followed by the ticket type's
        // name.
        return LocalizationProvider.GetString(StringKey.TICKET_ + _type.ToString());
    }

    public static TicketType ParseTicketType(string name)
    {
        TicketType type;
        // TryParse alone accepts numeric strings that name no member; IsDefined rejects those, so
        // unknown names and undefined numbers both give FailedToParse.
        return Enum.TryParse(name, out type) && Enum.IsDefined(typeof(TicketType), type) ? type : TicketType.FailedToParse;
    }
}

/// <summary>
/// Campaign names are stored lowercased, so one use blocks every code of that campaign regardless
/// of letter case.
/// </summary>
[Serializable]
public class UsedRedems
{
    public List<string> usedRedeems = new List<string>();

    public UsedRedems()
    {
        usedRedeems = new List<string>();
    }

    public void Add(UseRedeemCode usedCode)
    {
        usedRedeems.Add(usedCode.campaign.ToLower());
    }

    /// <summary>
    /// Compares case-insensitively and returns the first code whose redeem text matches and whose
    /// campaign is non-empty and not yet used; an empty input or no such code returns null.
    /// </summary>
    public UseRedeemCode GetNotUsedCode(string usedCode, List<UseRedeemCode> codes)
    {
        if (string.IsNullOrEmpty(usedCode))
        {
            return null;
        }
        usedCode = usedCode.ToLower();

        foreach (var code in codes)
        {
            if (code.redeem.ToLower() == usedCode && !string.IsNullOrEmpty(code.campaign))
            {
                if (!usedRedeems.Contains(code.campaign.ToLower()))
                {
                    return code;
                }
            }
        }

        return null;
    }
}

[Serializable]
public class UseRedeemCodeResponce
{
    public string type;
    public List<UseRedeemCode> codes = new List<UseRedeemCode>();

    public UseRedeemCodeResponce()
    {
        codes = new List<UseRedeemCode>();
    }
}

/// <summary>
/// One redeem entry: GetNotUsedCode matches its redeem text, and UsedRedems records its campaign.
/// </summary>
[Serializable]
public class UseRedeemCode
{
    public string redeem;
    public string container;
    public string influencer;
    public string campaign;

    public UseRedeemCode()
    {
    }
}
#endregion
