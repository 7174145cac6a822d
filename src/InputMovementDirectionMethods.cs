/*
 * Extension that maps each InputMovementDirection to its Unity unit vector, falling back to
 * Vector2.up for any value outside the four named cases.
 */
using UnityEngine;

internal static class InputMovementDirectionMethods
{
    public static Vector2 GetVector(this InputMovementDirection _direction)
    {
        switch (_direction)
        {
            case InputMovementDirection.Up:
                return Vector2.up;
            case InputMovementDirection.Down:
                return Vector2.down;
            case InputMovementDirection.Left:
                return Vector2.left;
            case InputMovementDirection.Right:
                return Vector2.right;
            default:
                return Vector2.up;
        }
    }
}
