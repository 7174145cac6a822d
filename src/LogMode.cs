/// <summary>
/// Severity of a Logger message.
/// </summary>
public enum LogMode
{
    Normal,
    Warning,
    Error
}
