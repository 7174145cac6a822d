/*
 * A saved record for one character: owned copy count, level, times used in battle, and timestamps
 * for creation, death end and tournament end. Each timestamp is kept twice, as a DateTime and as a
 * serialized long of seconds, and the private setters write both. After deserialization, Parsing
 * must run to rebuild the DateTime fields from the longs. Level-specific data is looked up from
 * SettingsProvider by ID and current Level on every access, so it changes as soon as Level
 * changes. Upgrading, selling duplicates and dying update this state and publish events through
 * EventsSystem.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using Scripts.Core.Types;
using Scripts.Services.Achievements.Events;
using Scripts.Services.Jobs.Providers.Objective.Events;
using UnityEngine;

[System.Serializable]
public class CharacterModel
{
    public const int START_LEVEL = 0;
    [SerializeField]
    private string id;

    [SerializeField]
    private int c;

    [SerializeField]
    private int l;

    [SerializeField]
    private int u;

    [SerializeField]
    private long cd;// create date

    [SerializeField]
    private long de;// death end

    [SerializeField]
    private long te;// tournament end
    /// <summary>
    /// Set when a video reward shortens the death timer; cleared by dying again, by resurrecting,
    /// or by the full time reduction.
    /// </summary>
    [SerializeField]
    private bool videoReductionUsed;

    /// <summary>
    /// Not serialized; Parsing rebuilds these from cd, de and te.
    /// </summary>
    private DateTime createDateTime;
    private DateTime deathEndsAtDateTime;
    private DateTime tournamentEndsAtDateTime;

#region Properties
    public string ID
    {
        get
        {
            return id;
        }
        private set
        {
            id = value;
        }
    }
    public int Count
    {
        get
        {
            return c;
        }
        private set
        {
            c = value;
        }
    }
    public int Level
    {
        get
        {
            return l;
        }
        private set
        {
            l = value;
        }
    }
    public int UsedInGame
    {
        get
        {
            return u;
        }
        private set
        {
            u = value;
        }
    }
    public bool VideoReductionUsed
    {
        get
        {
            return videoReductionUsed;
        }
    }
    public DateTime CreateDateTime 
    {
        get
        {
            return createDateTime;
        }
        private set
        {
            createDateTime = value;
            cd = TimeUtil.GetTimeFromDateInSeconds(createDateTime);
        }
    }
    public DateTime DeathEndsAtDateTime 
    {
        get
        {
            return deathEndsAtDateTime;
        }
        private set
        {
            deathEndsAtDateTime = value;
            de = TimeUtil.GetTimeFromDateInSeconds(deathEndsAtDateTime);
        }
    }            
    public Cash DeathTimerRestorePrice
    {
        get
        {
            if (!IsDead())
                return new Cash();
            // Returns zero while the character is alive; otherwise TimeUtil.TimeToCash turns the
            // remaining death time into a price, using the rarity-based mask from GetCashMask.
            return TimeUtil.TimeToCash(deathEndsAtDateTime - TimeUtil.UtcNow, GetCashMask());
        }
    }
    public DateTime TournamentEndsAtDateTime 
    {
        get
        {
            return tournamentEndsAtDateTime;
        }
        private set
        {
            tournamentEndsAtDateTime = value;
            te = TimeUtil.GetTimeFromDateInSeconds(tournamentEndsAtDateTime);
        }
    }

    public ActorModel SettingsActorModel
    {
        get
        {
            // Looked up fresh on every access from ID and Level, so each use within a method
            // repeats the settings lookup.
            return Singleton<SettingsProvider>.Instance.Actors.GetActorModelByIdAndLevel(ID, Level);
        }
    }
#endregion
    public CharacterModel()
    {
        Level = START_LEVEL;
        Count = 1;
        UsedInGame = 0;
        // MinValue means not dead, because IsDead compares the current time against it. The
        // tournament end stays at default DateTime, so OnTournament is false until
        // TournametStarted runs.
        DeathEndsAtDateTime = DateTime.MinValue;
        CreateDateTime = TimeUtil.UtcNow;
        videoReductionUsed = false;
    }
    public CharacterModel(string _id):this()
    {
        ID = _id;
    }
    public CharacterModel(string _id, int _level, int _count):this(_id)
    {
        Level = _level;
        Count = _count;
    }

    public bool MaxLevelReached()
    {
        // With START_LEVEL 0, this allows levels 0 through 3, which is three upgrades.
        return Level >= 3;
    }

    /// <summary>
    /// Only checks; it uses up neither duplicates nor cash.
    /// </summary>
    public bool CanBeUpdraded()
    {
        return HasRequiredDublicatesForUpdate() && HasRequiredCashForUpdate();
    }

    public bool HasRequiredDublicatesForUpdate()
    {
        return DublicatesCount() >= SettingsActorModel.DuplicatesAmountRequired;
    }

    public bool HasRequiredCashForUpdate()
    {
        return InventoryManager.HasCash(SettingsActorModel.UpgradePrice);
    }

    /// <summary>
    /// Only the maximum-level guard is applied here; duplicate and cash requirements are not
    /// checked, and no cash is taken. Duplicates are removed using the current level's requirement
    /// before Level is raised, so both events carry the new level's settings.
    /// </summary>
    public bool UpgradeCharacter()
    {
        if (MaxLevelReached())
            return false;
        Count -= SettingsActorModel.DuplicatesAmountRequired;
        Level ++;
        EventsSystem.ProccessEvent(new ActorUpdatedEvent()
      {
          eventType = SystemEventType.Global,
          updatedActor = SettingsActorModel
      });
        EventsSystem.ProccessEvent(new UpgradeCharacterJobEvent()
        {
            Count = 1,
            Actor = SettingsActorModel
        });
        return true;
    }
    public void AddCharacter()
    {
        Count ++;
    }

    public void UseInBattle()
    {
        UsedInGame ++;
    }
    public void DieInBattle()
    {
        //in case of second revive
        if (IsDead())
        {
            // Returning here keeps the running timer instead of restarting it.
            Logger.Log(LogMode.Warning, LoggerLogType.GamePlay, "DieInBattle already dead actor");
            return;
        }
        // The new end time is now plus the level's DeathInSeconds, and the video reduction flag is
        // reset for this new death.
        DeathEndsAtDateTime = TimeUtil.UtcNow.AddSeconds(SettingsActorModel.DeathInSeconds);
        videoReductionUsed = false;
    }
    public void ReduceDeathTime()
    {
        // Clears the timer entirely, with the same effect as Resurrect.
        DeathEndsAtDateTime = DateTime.MinValue;
        videoReductionUsed = false;
    }
    /// <summary>
    /// Variant for video ad revard
    /// </summary>
    /// <param name="_seconds">Seconds.</param>
    public void ReduceDeathTime(int _seconds)
    {
        // Moves the end time earlier. For example, 600 seconds remaining minus 300 leaves 300. A
        // reduction past the end makes IsDead false at once.
        TimeSpan reduceTime = new TimeSpan(0, 0, _seconds);
        DeathEndsAtDateTime = DeathEndsAtDateTime.Subtract(reduceTime);
        videoReductionUsed = true;
    }
    public void Resurrect()
    {
        DeathEndsAtDateTime = DateTime.MinValue;
        videoReductionUsed = false;
    }

    /// <summary>
    /// tournamentDuration is in seconds and is added to the current UTC time.
    /// </summary>
    public void TournametStarted(long tournamentDuration)
    {
        TournamentEndsAtDateTime = TimeUtil.UtcNow.AddSeconds(tournamentDuration);
    }
    public int SecondsToResurect()
    {
        if (IsDead())
        {
            // Truncates toward zero, so 90.7 seconds left returns 90.
            return (int)(DeathEndsAtDateTime - TimeUtil.UtcNow).TotalSeconds;
        }
        else
            return 0;
    }
    public bool OnTournament()
    {
        return TimeUtil.UtcNow < TournamentEndsAtDateTime;
    }
    public bool IsDead()
    {
        return TimeUtil.UtcNow < DeathEndsAtDateTime;
    }

    public bool CanSellCharacter()
    {
        // One copy is always kept, so selling needs at least two copies.
        return Count > 1;
    }
    public int DublicatesCount()
    {
        // Example: Count 4 gives 3 duplicates; Count 1 or less gives 0.
        if (CanSellCharacter())
            return Count - 1;
        return 0;
    }

    public bool SellAllDublicates()
    {
        if (CanSellCharacter())
        {
            int duplicatesAmount = DublicatesCount();
            // Leaves exactly one copy.
            Count -= duplicatesAmount;

            string eventName = "duplicates_sold";
            // The reported coin figure is SellPrice.Coins times the number sold; this method does
            // not add those coins to the player's cash.
            Dictionary<string, object> eventData =
                new Dictionary<string, object>() {
                { "CharacterId", id },
                { "DuplicatesAmount", duplicatesAmount },
                { "CoinsEarned", SettingsActorModel.SellPrice.Coins * duplicatesAmount }
                };

            // The analytics post is asynchronous and its outcome is only logged; Count has already
            // been reduced either way.
            PlayfabWrapper.PostCustomEvent(eventName, eventData, (data) => 
            {
                Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
            }, (error) =>
            {
                Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
            });

            EventsSystem.ProccessEvent(new ActorsSoldEvent()
            {
                count = duplicatesAmount,
                eventType = SystemEventType.Global
            });
            return true;
        }
        return false;
    }

    public Cash GetCashMask()
    {
        // Basic, LowKey, Boujee and GOAT rarities all give a gems-only mask; any other rarity
        // gives one of each currency.
        switch (SettingsActorModel.Rarity)
        {
            case ActorRarity.Basic:
                return new Cash(0, 1);
            case ActorRarity.LowKey:
            case ActorRarity.Boujee:
            case ActorRarity.GOAT:
                return new Cash(0, 1);
            default:
                return new Cash(1, 1);
        }
    }

    public void Parsing()
    {
        // Only the long fields are stored, so this must run after deserialization; each setter
        // then recomputes its long from the converted DateTime.
        CreateDateTime = TimeUtil.LongToTime(cd);
        DeathEndsAtDateTime = TimeUtil.LongToTime(de);
        TournamentEndsAtDateTime = TimeUtil.LongToTime(te);
    }

}
