/// <summary>
/// Empty event whose meaning lies wholly in its runtime type.
/// </summary>
public class GameLostEvent : BaseEvent
{
}
