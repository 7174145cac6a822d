/*
 * Static obstacle: a snake head hitting it logs the crash and reports it to the head's owner with
 * impactDamage and a false flag; the obstacle stays in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteObstacle : BaseMeshFieldComponent
{
    [SerializeField] private Image ImageToShow;
    [SerializeField] private Sprite spriteToSet;
    [SerializeField] private float impactDamage = -50;

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Snake, "head crashed - obstacle");
        _head.Owner.HeadCrashed(DeadReason.CollisionObstacle, impactDamage, false);
    }
}
