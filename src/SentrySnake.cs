using UnityEngine;

/// <summary>
/// Enemy squad that guards the place it spawned at: it chases the target only while the target
/// is near that place, and otherwise goes back to it.
/// </summary>
public class SentrySnake : AISnake
{
    private const float GUARD_DISTANCE = PublicVariables.DEFAULT_TILE_SIZE * 8;

    private Vector2 home;
    private bool homeSet;

    protected override Vector2 GetGoal()
    {
        if (!homeSet)
        {
            home = HeadActor.TargetPosition;
            homeSet = true;
        }

        if (target != null && target.HeadActor != null
            && (target.HeadActor.TargetPosition - home).sqrMagnitude < GUARD_DISTANCE * GUARD_DISTANCE)
        {
            return target.HeadActor.TargetPosition;
        }
        return home;
    }
}
