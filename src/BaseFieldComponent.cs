using System;
using UnityEngine;

/// <summary>
/// Root of everything placed on the play field that a snake head can run into: walls, obstacles,
/// destructibles and loot.
/// </summary>
public class BaseFieldComponent : MonoBehaviour
{
    public Action<BaseFieldComponent, DeadReason> DestroyedEvent;

    protected Transform cachedTr;

    protected virtual void Awake()
    {
        cachedTr = transform;
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Called by a snake head whose trigger touched this object.
    /// </summary>
    public virtual void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
    }

    public virtual void DestroyThis(DeadReason _reason)
    {
        if (DestroyedEvent != null)
            DestroyedEvent(this, _reason);

        Destroy(gameObject);
    }
}
