/// <summary>
/// Side of the tutorial target where the pointer arrow stands.
/// </summary>
public enum ArrowPosition
{
    Top,
    Bottom,
    Left
}
