/*
 * Static helpers that sum squad power from character or actor models plus an optional squad bonus,
 * build ID-to-level maps of a squad, and count e-sport tickets.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SquadCalc
{
    public static float CalculateActorsPower(List<CharacterModel> _actors, SquadBonusMatchModel _selectedSuqadBonus)
    {
        float actorPower = 0;

        foreach(var actor in _actors) {
            
            // Null entries are skipped, so they add no power.
            if (actor == null)
                continue; 
            
            actorPower += actor.SettingsActorModel.PowerLevel;

        }


        // The bonus is added once on top of the sum; for example, powers 10 and 15 with a bonus of
        // 5 give 30.
        if (_selectedSuqadBonus != null)
        {
            actorPower += _selectedSuqadBonus.GetSquadBonusMatchPower();
        }

        return actorPower;
    }
    
    public static Dictionary<string, int> GetSquadComposition(List<CharacterModel> _actors)
    {
        Dictionary<string, int> squadComposition = new Dictionary<string, int>();
        
        foreach(var actor in _actors) {
            // Dictionary.Add throws on a duplicate ID, so two members sharing an ID fail the whole
            // call. There is no null check here, unlike in the power sums.
            squadComposition.Add(actor.SettingsActorModel.ID, actor.Level);
        }

        return squadComposition;
    }

    public static Dictionary<string, int> GetSquadComposition(List<ActorModel> _actors)
    {
        Dictionary<string, int> squadComposition = new Dictionary<string, int>();

        foreach(var actor in _actors) {
            // Follows the same duplicate-ID rule as the overload above.
            squadComposition.Add(actor.ID, actor.Level);
        }

        return squadComposition;
    }
    
    public static float CalculateActorsPower(List<ActorModel> _actors, SquadBonusMatchModel _selectedSuqadBonus)
    {
        float actorPower = 0;

        foreach(var actor in _actors) {
            
            if (actor == null)
                continue; 

            // Reads PowerLevel directly from the actor, whereas the CharacterModel overload reads
            // it from SettingsActorModel.
            actorPower += actor.PowerLevel;

        }


        if (_selectedSuqadBonus != null)
        {
            actorPower += _selectedSuqadBonus.GetSquadBonusMatchPower();
        }

        return actorPower;
    }

    public static bool IsESportTicket(TicketType ticket)
    {
        // Only the four ESport ticket types count.
        return (ticket == TicketType.ESport_1 || ticket == TicketType.ESport_2
        || ticket == TicketType.ESport_3 || ticket == TicketType.ESport_4);
    }

    public static int ESportTicketsAwarded(List<TicketModel> _tickets)
    {
        int ret = 0;
        foreach (var ticket in _tickets)
        {
            if (IsESportTicket(ticket.Type))
            {
                // Counts one per matching ticket, including repeated types.
                ret++;
            }
        }
        return ret;
    }
}
