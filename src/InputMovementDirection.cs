/// <summary>
/// The four directions a snake can move in.
/// </summary>
public enum InputMovementDirection
{
    Up,
    Down,
    Left,
    Right
}
