/*
 * Keeps the eSports squad record for each tournament and runs each record from squad choice
 * through to result. A record whose endsAt is 0 only holds a chosen squad. StartTournament sets
 * endsAt to now plus round duration times tournament count, spends tickets, raises game events and
 * posts an analytics event. CompliteTournament (once the end time has passed) or SpeedupTournament
 * (for cash) simulates the rounds and sets endsAt back to 0, leaving the squad on the record. The
 * used and selected queries split characters by that same endsAt test. ESportsRaiting,
 * ESportsRecord and ESportTournamentResult hold ratings, the stored squad and the simulated
 * outcome.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Scripts.Core.Types;
using TMPro;
using Scripts.Services.Achievements;
using Scripts.Services.Achievements.Events;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective;
using Scripts.Utils;

/// <summary>
/// Serializable container for the player's tournament records, and the only place in this code that
/// changes their endsAt.
/// </summary>
[Serializable]
public class ESportsHolder
{
    /// <summary>
    /// PlayerPrefs key that is read with a default of 1 when the start event is posted, and set to
    /// 0 after any tournament is completed or sped up.
    /// </summary>
    private const string ESPORT_FLAG = "!!firstimeEsport";

    /// <summary>
    /// Holds one record per tournament ID; every lookup below uses Find, so only the first record
    /// with a given ID is ever read or changed.
    /// </summary>
    public List<ESportsRecord> EsportsRecords;

    public ESportsHolder()
    {
        EsportsRecords = new List<ESportsRecord>();
    }

    /// <summary>
    /// Stores a squad without starting the tournament. Slot order is kept and statPower is
    /// recomputed with the squad bonus. A new record gets endsAt 0; an existing record keeps its
    /// endsAt and tournaments, so calling this on a running tournament swaps its squad and power
    /// without touching its timer.
    /// </summary>
    public void SaveTournamentPlayers(ESportTournamentModel _model, List<CharacterModel> _actors, string _squadBonusMatchId, SquadBonusMatchModel _squadBonusMatcElement)
    {
        List<string> actorIds = new List<string>();

        foreach (CharacterModel item in _actors)
        {
            if (item != null)
            {
                actorIds.Add(item.ID);
            }
            else
            {
                // Empty strings keep slot positions, so GetAcotorsModels can rebuild the list with
                // nulls in the same places.
                actorIds.Add(string.Empty);
            }
        }
        
        ESportsRecord record = EsportsRecords.Find((esport) =>
        {
            return esport.ID.Equals(_model.ID);
        });
        if (record != null)
        {
            record.actorsIds = actorIds;
            record.statPower = SquadCalc.CalculateActorsPower(_actors, _squadBonusMatcElement);
            record.selectedSquadBonusMatchId = _squadBonusMatchId;
        }
        else
        {
            EsportsRecords.Add(new ESportsRecord
            {
                ID = _model.ID,
                endsAt = 0,
                tournaments = 0,
                actorsIds = actorIds,
                statPower = SquadCalc.CalculateActorsPower(_actors, _squadBonusMatcElement),
                selectedSquadBonusMatchId = _squadBonusMatchId,                 
            });
        }
    }

    /// <summary>
    /// True when the character is in a record whose endsAt is non-zero, meaning a started
    /// tournament that has not been completed or sped up, including one whose time has already run
    /// out.
    /// </summary>
    public bool IsCharacterUsedInESport(string _characterId)
    {
        if (EsportsRecords != null)
        {
            for(int i=0; i< EsportsRecords.Count; i++)
            {
                ESportsRecord record = EsportsRecords[i];

                if (record.endsAt != 0)
                {
                    if (record.HasActor(_characterId)) 
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The counterpart of IsCharacterUsedInESport: it matches only records with endsAt 0, which
    /// hold a chosen but not running squad, including the squad left on a record after completion.
    /// </summary>
    public bool IsCharacterSelectedInESport(string _characterId)
    {
        if (EsportsRecords != null)
        {
            for (int i = 0; i < EsportsRecords.Count; i++)
            {
                ESportsRecord record = EsportsRecords[i];

                if (record.endsAt == 0)
                {
                    if (record.HasActor(_characterId))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Collects the actor ids of every running record; empty-string slots are included and
    /// duplicates are not removed.
    /// </summary>
    public List<string> GetUsedCharacters()
    {
        List<string> returnValue = new List<string>();

        if (EsportsRecords != null)
        {
            for (int i = 0; i < EsportsRecords.Count; i++)
            {
                ESportsRecord record = EsportsRecords[i];

                if (record.endsAt != 0)
                {
                    returnValue.AddRange(record.actorsIds);
                }
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Works like GetUsedCharacters but for records with endsAt 0. With excludeMode true, the
    /// record whose ID equals modeId is skipped, which lets a caller ignore one tournament's own
    /// squad. Empty slots appear as empty strings.
    /// </summary>
    public List<string> GetSelectedCharacters(bool excludeMode, string modeId = null)
    {
        List<string> returnValue = new List<string>();

        if (EsportsRecords != null)
        {
            for (int i = 0; i < EsportsRecords.Count; i++)
            {
                ESportsRecord record = EsportsRecords[i];

                if (excludeMode && record.ID == modeId)
                {
                    continue;
                }

                if (record.endsAt == 0)
                {
                    returnValue.AddRange(record.actorsIds);
                }
            }
        }

        return returnValue;
    }
    
    /// <summary>
    /// Records the squad, marks each non-null character busy for DurationOfOneRoundSec times
    /// _tournaments seconds, and sets endsAt to the current UTC seconds plus that same span; for
    /// example, 600-second rounds and 3 tournaments end 1800 seconds from now.
    /// </summary>
    public void StartTournament(ESportTournamentModel _model, int _tournaments, List<CharacterModel> _actors, string _squadBonusMatchId, SquadBonusMatchModel _selectedSuqadBonus)
    {
        List<string> actorIds = new List<string>();

        foreach (CharacterModel item in _actors)
        {
            if (item != null)
            {
                actorIds.Add(item.ID);
                item.TournametStarted(_model.DurationOfOneRoundSec * _tournaments);
            }
            else
            {
                actorIds.Add(string.Empty);
            }
        }

        
        ESportsRecord record = EsportsRecords.Find((esport) =>
        {
            return esport.ID.Equals(_model.ID);
        });
        if (record == null)
        {
            EsportsRecords.Add(new ESportsRecord
            {
                ID = _model.ID,
                endsAt = TimeUtil.GetTimeFromDateInSeconds(TimeUtil.UtcNow) + _model.DurationOfOneRoundSec * _tournaments,
                tournaments = _tournaments,
                actorsIds = actorIds,
                statPower = SquadCalc.CalculateActorsPower(_actors, _selectedSuqadBonus),
                selectedSquadBonusMatchId = _squadBonusMatchId,
            });
        }
        else
        {
            // Overwrites every field of an existing record, including tournaments, so a restart
            // replaces the earlier count rather than adding to it.
            record.ID = _model.ID;
            record.endsAt = TimeUtil.GetTimeFromDateInSeconds(TimeUtil.UtcNow) + _model.DurationOfOneRoundSec * _tournaments;
            record.tournaments = _tournaments;
            record.actorsIds = actorIds;
            record.statPower = SquadCalc.CalculateActorsPower(_actors, _selectedSuqadBonus);
            record.selectedSquadBonusMatchId = _squadBonusMatchId;
        }

        // Tickets spent are _tournaments times the per-launch count, the same figure reported in
        // the analytics payload.
        PlayerData.Instance.DataModel.Tickets.UseTickets(_model.TicketTypeRequired, _tournaments * _model.TicketCountRequiredPerLanch);

        EventsSystem.ProccessEvent(new EsportLaunchedStatisticEvent() { ESportId = _model.ID });

        EventsSystem.ProccessEvent(new EsportStartJobEvent() { ESportId = _model.ID, Characters = _actors});
        
        // The payload recomputes squad power and reads the first-time flag, which stays 1 until a
        // tournament has been completed or sped up.
        string evntName = "eSport_start";
        Dictionary<string, System.Object> evntData = new Dictionary<string, System.Object>() {
            {"TournamentType", _model.ID },
            {"SquadPower", SquadCalc.CalculateActorsPower(_actors, _selectedSuqadBonus) },
            {"SquadBonus", _squadBonusMatchId },
            {"eSportsTicketsSpent", _tournaments * _model.TicketCountRequiredPerLanch },
            {"CoinsSpent", 0 },
            {"GemsSpent", 0},
            {"FirstTimeFlag", PlayerPrefs.GetInt(ESPORT_FLAG, 1) }
        };

        // The post is asynchronous and its failure undoes nothing above: the local start, the
        // ticket spend and the events stand, and only a no-connection popup is shown.
        PlayfabWrapper.PostCustomEvent(evntName, evntData, 
            (data) => 
            {
                Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
            }, 
            (error) => 
            {
                Logger.Log(LogMode.Error, LoggerLogType.GA, "post error " , error.ErrorMessage);

                MainController.ShowConfirmPopup(StringKey.ESPORT_NO_INTERNET_TITLE, StringKey.ESPORT_NO_INTERNET_DESCRIPTION)
                    .AddDescriptionIcon("icon_desc_no connection");
            });
    }

    /// <summary>
    /// Clears, from the unstarted squad of the given tournament, every character that is busy in a
    /// running tournament, leaving an empty slot in its place. The squad bonus id is cleared only
    /// when at least one slot changed, and statPower is left as it was. The record is looked up
    /// through PlayerData.Instance.DataModel.ESports rather than through this instance's list.
    /// </summary>
    public void ResetSelectedCharacters(string _modelId)
    {
        ESportsRecord record = PlayerData.Instance.DataModel.ESports.EsportsRecords.Find((esport) =>
        {
            return esport.ID.Equals(_modelId);
        });

        if (record != null)
        {
            if(record.endsAt == 0)
            {
                List<string> usedCharacters = this.GetUsedCharacters();

                bool hasChanges = false;
                List<string> actorIds = new List<string>();

                foreach (string item in record.actorsIds)
                {
                    if (item == string.Empty)
                    {
                        actorIds.Add(string.Empty);
                    }
                    else
                    {
                        if (usedCharacters.Contains(item))
                        {
                            hasChanges = true;
                            actorIds.Add(string.Empty);
                        }
                        else
                        {
                            actorIds.Add(item);
                        }
                    }
                }
                
                if (hasChanges)
                {
                    record.actorsIds = actorIds;
                    record.selectedSquadBonusMatchId = String.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Finishes a tournament at once for cash. It returns null without charging when the record is
    /// missing or the player lacks speedupPrice, and it does not check the end time.
    /// </summary>
    public ESportTournamentResult SpeedupTournament(string _id, Cash speedupPrice)
    {
        ESportsRecord record = EsportsRecords.Find((esport) =>
        {
            return esport.ID.Equals(_id);
        });

        if (record == null)
        {
            Debug.Log("no such tournament " + _id);
            return null;
        }

        if (!InventoryManager.HasCash(speedupPrice))
        {
            Debug.Log("not enought money");
            return null;
        }

        // Cash is taken before the simulation runs.
        PlayerData.Instance.DataModel.RemoveCash(speedupPrice);

        ESportTournamentModel setup = SettingsProvider.Instance.ESportCollection.ESports.Find((model) =>
        {
            return model.ID.Equals(_id);
        });

        // StatPower is copied from the record so the result carries the power used for the rolls.
        var result = CalculateTournament(setup, record);
        result.StatPower = record.statPower;

        record.endsAt = 0;

        PlayerPrefs.SetInt(ESPORT_FLAG, 0);
        PlayerPrefs.Save();

        return result;
    }
    
    /// <summary>
    /// Returns null when the record is missing or its end time is still in the future. Otherwise it
    /// simulates every round, resets endsAt to 0 and clears the first-time flag. The squad ids stay
    /// on the record, so those characters move from used to selected.
    /// </summary>
    public ESportTournamentResult CompliteTournament(string _id)
    {
        ESportsRecord record = EsportsRecords.Find((esport) =>
        {
            return esport.ID.Equals(_id);
        });

        if (record == null)
        {
            Debug.Log("no such tournament " + _id);
            return null;
        }

        if (TimeUtil.LongToTime(record.endsAt) > TimeUtil.UtcNow)
        {
            Debug.Log("tournament not complited " + _id);
            return null;
        }

        ESportTournamentModel setup = SettingsProvider.Instance.ESportCollection.ESports.Find((model) =>
        {
            return model.ID.Equals(_id);
        });

        var result = CalculateTournament(setup, record);
        result.StatPower = record.statPower;
        record.endsAt = 0;

        PlayerPrefs.SetInt(ESPORT_FLAG, 0);
        PlayerPrefs.Save();

        return result;
    }
    
    /// <summary>
    /// Counts running records whose end time is already past, which are the tournaments
    /// CompliteTournament will accept.
    /// </summary>
    public int GetNumberPendingTournaments()
    {
        return EsportsRecords.Count(x => x.endsAt != 0 && TimeUtil.LongToTime(x.endsAt) < TimeUtil.UtcNow);
    }

    /// <summary>
    /// Plays every round of the model once per stored tournament count and appends one score delta
    /// and one random drop per round, in order; 2 tournaments of 3 rounds give 6 deltas and 6
    /// rewards. After each pass it asks the XP config for rewards based on RoundsWin over all
    /// deltas gathered so far and appends them as XP drops.
    /// </summary>
    private ESportTournamentResult CalculateTournament(ESportTournamentModel sportModel, ESportsRecord tournamentSetup)
    {
        ESportTournamentResult result = new ESportTournamentResult { TournamentId = sportModel.ID };

        for (int i = 0; i < tournamentSetup.tournaments; i++)
        {
            foreach (TournamentRoundModel roundModel in sportModel.RoundsInTournament)
            {
                result.ScorePointsDelta.Add(this.PlayRoundReturnWinResult(roundModel, tournamentSetup));
                result.Rewards.Add(roundModel.GetRandomLootFromDroptable());
            }

            List<int> xpRewards = SettingsProvider.Instance.XpRewardsConfig.GeteSportXp(sportModel.ID, result.RoundsWin);
            for (int iter = 0; iter < xpRewards.Count; iter++)
            {
                result.XpRewards.Add(new DropTableModel() { Type = "XP" , Value = xpRewards[iter].ToString()});
            }
        }

        return result;
    }

    /// <summary>
    /// Win chance is statPower / (statPower + PowerLevel). For example, power 300 against level 100
    /// gives 0.75; a win returns ceil(100 * 100 / 400) = 25 and a loss returns -ceil(100 * 300 /
    /// 400) = -75, so beating a weaker round earns little and losing to it costs a lot.
    /// </summary>
    private int PlayRoundReturnWinResult(TournamentRoundModel roundModel, ESportsRecord tournament)
    {
        float statBonus = tournament.statPower / (tournament.statPower + roundModel.PowerLevel);
        
        if (statBonus > UnityEngine.Random.Range(0.0f, 1.0f))
        {
            return Mathf.CeilToInt(100f * roundModel.PowerLevel / (tournament.statPower + roundModel.PowerLevel));
        }

        return -Mathf.CeilToInt(100 * tournament.statPower / (tournament.statPower + roundModel.PowerLevel));
    }
}

/// <summary>
/// Serializable rating entry for one eSport id.
/// </summary>
[Serializable]
public class ESportsRaitingRecord
{
    public string eSportId;
    public int eSportRaiting;
}

/// <summary>
/// Per-eSport ratings, with one entry per id as created by AddRaiting.
/// </summary>
[Serializable]
public class ESportsRaiting
{
    public List<ESportsRaitingRecord> Raitings;

    public ESportsRaiting()
    {
        Raitings = new List<ESportsRaitingRecord>();
    }

    /// <summary>
    /// Adds a signed change to the rating of _id and returns the new total, clamped at 0; for
    /// example, 10 plus -15 stores 0. The tutorial id is never stored and always yields 5. A first
    /// entry starts at the change itself, also clamped at 0.
    /// </summary>
    public int AddRaiting(int _newRaiting, string _id)
    {
        if (_id.Equals("TUTORIAL_ESPORT"))
        {
            return 5;
        }
        ESportsRaitingRecord record = Raitings.Find((raiting) =>
        {
            return raiting.eSportId.Equals(_id);
        });

        if (record != null)
        {
            record.eSportRaiting += _newRaiting;
            if (record.eSportRaiting < 0)
            {
                record.eSportRaiting = 0;
            }

            return record.eSportRaiting;
        }

        if (_newRaiting < 0)
        {
            _newRaiting = 0;
        }

        Raitings.Add(new ESportsRaitingRecord { eSportId = _id, eSportRaiting = _newRaiting });

        return _newRaiting;
    }


    /// <summary>
    /// Returns 0 for an id with no entry.
    /// </summary>
    public int  GetRaiting(string _id)
    {
        ESportsRaitingRecord record = Raitings.Find((raiting) =>
        {
            return raiting.eSportId.Equals(_id);
        });

        if (record != null)
        {
            return record.eSportRaiting;
        }

        return 0;
    }
}

/// <summary>
/// Saved state of one tournament. endsAt holds the end time in UTC seconds, or 0 when the
/// tournament is not running. actorsIds is the squad in slot order, with empty strings for free
/// slots. statPower is the squad power stored with it.
/// </summary>
[Serializable]
public class ESportsRecord
{
    public string ID;
    public long endsAt;
    public int tournaments;
    public float statPower;
    public List<string> actorsIds;

    public string selectedSquadBonusMatchId;

    /// <summary>
    /// Returns one entry per slot, looking ids up in the player's roster and putting null where the
    /// slot is an empty string.
    /// </summary>
    public List<CharacterModel> GetAcotorsModels()
    {
        List<CharacterModel> returnedValue = new List<CharacterModel>();

        foreach (string item in actorsIds)
        {
            if (item != string.Empty)
            {
                returnedValue.Add(PlayerData.Instance.DataModel.Characters.GetCharacterById(item));
            }
            else
            {
                returnedValue.Add(null);
            }
        }

        return returnedValue;
    }

    /// <summary>
    /// Exact match over the slots; returns false for a null or empty list. Passing an empty string
    /// matches any free slot.
    /// </summary>
    public bool HasActor(string _actorId)
    {
        if (actorsIds != null && actorsIds.Count > 0)
        {
            for (int iterator = 0; iterator < actorsIds.Count; iterator++)
            {
                if (actorsIds[iterator] == _actorId)
                {
                    return true;
                }
            }
        }

        return false;
    }

}

/// <summary>
/// Outcome of one simulation: score deltas in round order, one drop per round in Rewards, and XP
/// drops kept separately.
/// </summary>
public class ESportTournamentResult
{
    public string TournamentId;
    public float StatPower;

    public List<DropTableModel> Rewards = new List<DropTableModel>();
    public List<DropTableModel> XpRewards = new List<DropTableModel>();

    public List<int> ScorePointsDelta = new List<int>();

    /// <summary>
    /// Number of leading wins: the index of the first negative delta, or the full count when no
    /// round was lost; [25, 40, -75, 30] gives 2, and a zero delta counts as a win.
    /// </summary>
    public int RoundsWin
    {
        get
        {
            for (int i = 0; i < ScorePointsDelta.Count; ++i)
            {
                if (ScorePointsDelta[i] < 0)
                {
                    return i;
                }
            }

             return ScorePointsDelta.Count; 
        }
    }

    /// <summary>
    /// Sums deltas up to and including the first loss and ignores later rounds; [25, 40, -75, 30]
    /// gives -10.
    /// </summary>
    public int ScorePoints
    {
        get
        {
            int sum = 0;

            for (int i = 0; i < ScorePointsDelta.Count; ++i)
            {
                sum += ScorePointsDelta[i];
                if (ScorePointsDelta[i] < 0)
                {
                    break;
                }
            }

            return sum;
        }
    }

    /// <summary>
    /// Turns the round drops into an award scaled by RoundsWin, then adds the XP drops.
    /// </summary>
    public AwardModel GetAwardModel()
    {
        var result = RewardUtils.ConvertToAward(Rewards, RoundsWin);

        result.AddDropModel(XpRewards);

        return result;
    }
}
