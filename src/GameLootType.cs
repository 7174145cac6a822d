/// <summary>
/// Where a drop table entry is given out: on the field during the round, or at its end.
/// </summary>
public enum GameLootType
{
    Gameplay,
    LevelEnd
}
