/// <summary>
/// Screen orientation. The code spells landscape four ways; all of them are the same value.
/// </summary>
public enum Orientation
{
    Portrait,
    Landscape,
    Horizontal = Landscape,
    LANDSCAPE = Landscape,
    LandScape = Landscape
}
