/// <summary>
/// Scope of a game event: one battle, or the whole game.
/// </summary>
public enum SystemEventType
{
    Battle,
    Global
}
