/*
 * Holds the serialized settings of one e-sport tournament: the ticket cost per launch, the round
 * length and the list of rounds.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ESportTournamentModel
{
    public string ID;
    public string LeaderboardName;
    public TicketType TicketTypeRequired;
    public int TicketCountRequiredPerLanch;
    public long DurationOfOneRoundSec;
    public List<TournamentRoundModel> RoundsInTournament;
    public Cash SpeedupMask;
    public int SpeedupMaskLimit;

    /// <summary>
    /// The display name is the ID itself.
    /// </summary>
    public string Name => ID;
}
