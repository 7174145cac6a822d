/// <summary>
/// Side of the field a wall closes.
/// </summary>
public enum WallType
{
    Top,
    Bottom,
    Left,
    Right
}
