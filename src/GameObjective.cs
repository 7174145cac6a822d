/// <summary>
/// Goal of a round, Payday = 0 … Boss = 3 (the roll reel index); Last only marks the end.
/// </summary>
public enum GameObjective
{
    Payday,
    Survival,
    Battle,
    Boss,
    Last
}
