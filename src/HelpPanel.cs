/// <summary>
/// Help screen opened from the settings; it has no behaviour beyond a panel's.
/// </summary>
public class HelpPanel : BasePanel
{
}
