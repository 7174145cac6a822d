/// <summary>
/// Battle difficulty, Easy = 0 … Nightmare = 3 (job difficulty codes and the roll reel); Last
/// only marks the end.
/// </summary>
public enum GameDifficulty
{
    Easy,
    Normal,
    Hard,
    Nightmare,
    Last
}
