/// <summary>
/// What a spawn zone of a tileset is for.
/// </summary>
public enum SpawnPointType
{
    Player,
    Enemy,
    SentrySnake,
    Boss
}
