/// <summary>
/// Which markers the battle radar shows.
/// </summary>
public enum RadarMode
{
    ShowAll,
    ShowOnlyClosеIn
}
