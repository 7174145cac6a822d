/*
 * Collider placed beyond a field wall that applies -10000 damage, with the OutOfField reason, to
 * any snake head touching it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutOfFieldObstacle : BaseFieldComponent
{
    BoxCollider2D boxCollider;
    protected RectTransform rectTr;

    protected override void Awake()
    {
        rectTr = GetComponent<RectTransform>();
        boxCollider = GetComponent<BoxCollider2D>();
    }

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Snake, "out of field");
        _head.damagableComponent.ReceiveDamage(-10000, null, DeadReason.OutOfField);
    }

    /// <summary>
    /// Copies the wall's position and grows the collider by 1000 outward. For a Top wall of
    /// 800×127, the size is 800×1127 and the offset is (400, 690.5), so the box spans y 127 to
    /// 1254, starting at the wall's far edge. Left and Right also add 2000 in height, reaching 1000
    /// past both ends.
    /// </summary>
    public void Initialize(WallType wallType, RectTransform rect)
    {
        rectTr.position = rect.position;
        int additionalSize=1000;

        switch (wallType)
        {
            case WallType.Top:
                boxCollider.size = rect.sizeDelta + new Vector2(0,additionalSize);
                boxCollider.offset = new Vector2(boxCollider.size.x / 2, boxCollider.size.y / 2 + rect.sizeDelta.y);
                break;
            case WallType.Bottom:
                boxCollider.size = rect.sizeDelta + new Vector2(0, additionalSize);
                boxCollider.offset = new Vector2(boxCollider.size.x / 2, boxCollider.size.y / -2 - rect.sizeDelta.y);
                break;
            case WallType.Left:
                boxCollider.size = rect.sizeDelta + new Vector2(additionalSize, 2* additionalSize);
                boxCollider.offset = new Vector2(boxCollider.size.x / -2 - rect.sizeDelta.x, boxCollider.size.y / -2 + additionalSize);
                break;
            case WallType.Right:
                boxCollider.size = rect.sizeDelta + new Vector2(additionalSize, 2 * additionalSize);
                boxCollider.offset = new Vector2(boxCollider.size.x / 2 + rect.sizeDelta.x, boxCollider.size.y / -2 + additionalSize);
                break;
            default:
                break;
        }

    }
}
