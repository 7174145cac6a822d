/// <summary>
/// Kind of esport ticket. Stored as int in eSports.json and in saved tickets:
/// ESport_1 = 0 … ESport_4 = 3.
/// </summary>
public enum TicketType
{
    ESport_1,
    ESport_2,
    ESport_3,
    ESport_4,
    FailedToParse
}
