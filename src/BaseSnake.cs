using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chain of actors driven by the round's UpdateCall. It moves tile by tile: the head steps in
/// the snake's direction and every other actor steps into the tile its predecessor left. The
/// first actor is the head; when it dies the next one leads.
/// </summary>
public class BaseSnake
{
    protected readonly LinkedList<BaseActor> actors = new LinkedList<BaseActor>();
    /// <summary>
    /// Models of the dead actors, the last one on top, for a revive.
    /// </summary>
    protected readonly Stack<ActorModel> destroyedModels = new Stack<ActorModel>();

    protected SimpleGameMode gameMode;
    protected InputMovementDirection direction = InputMovementDirection.Up;
    protected InputMovementDirection nextDirection = InputMovementDirection.Up;
    /// <summary>
    /// Multiplies the head's speed; tiles per second are Speed * SNAKE_SPEED_CHANGE_COEFICIENT.
    /// </summary>
    protected float speedCoef = 1f;
    protected float stepProgress;

    public bool IsMainSnake { get; protected set; }
    public bool IsDead { get; protected set; }
    public int DestroyedActorsCount { get; protected set; }
    public LinkedList<BaseActor> ActorsInSnake => actors;
    public BaseActor HeadActor => actors.Count > 0 ? actors.First.Value : null;

    /// <summary>
    /// The new actor waits on the tail's tile until the chain moves on.
    /// </summary>
    public void AddPlayer(BaseActor _actor)
    {
        if (actors.Count > 0)
        {
            _actor.PlaceAt(actors.Last.Value.TargetPosition);
        }
        _actor.Owner = this;
        actors.AddLast(_actor);
    }

    /// <summary>
    /// The head takes the impact. Unless it survived breaking a destructible target, the snake
    /// turns clockwise. Returns true when the crash destroyed the head.
    /// </summary>
    public bool HeadCrashed(DeadReason _reason, float _impact, bool _destructibleTarget)
    {
        BaseActor head = HeadActor;
        if (head == null)
        {
            return true;
        }

        GameManager.Instance.RoundStats.ObjectCollisions++;
        head.damagableComponent.ReceiveDamage(_impact, null, _reason);

        if (head.IsDestroyed || !_destructibleTarget)
        {
            direction = nextDirection = TurnClockwise(direction);
        }
        return head.IsDestroyed;
    }

    public void RestoreLastDestroyedActor()
    {
        if (IsDead || destroyedModels.Count == 0)
        {
            return;
        }

        ActorModel model = destroyedModels.Pop();
        if (IsMainSnake)
        {
            InventoryManager.ResurectInBattle(model.ID);
            model = model.CopyInitial();
        }
        gameMode.AddplayerToSnake(model, this);
    }

    /// <summary>
    /// Called by a dying actor of this snake; the snake dies with its last actor.
    /// </summary>
    public void ActorDestroyed(BaseActor _actor, DeadReason _reason)
    {
        if (!actors.Remove(_actor))
        {
            return;
        }

        destroyedModels.Push(_actor.ModelComponent.InitialModel);
        DestroyedActorsCount++;

        if (actors.Count == 0)
        {
            IsDead = true;
            gameMode.UpdateCall -= Move;
            EventsSystem.ProccessEvent(new SnakeDeadEvent(this, _reason));
            OnDead(_reason);
        }
    }

    protected virtual void OnDead(DeadReason _reason)
    {
    }

    protected void Move(float _deltaTime)
    {
        if (IsDead)
        {
            return;
        }

        stepProgress += _deltaTime * HeadActor.Model.Speed * PublicVariables.SNAKE_SPEED_CHANGE_COEFICIENT * speedCoef;
        while (stepProgress >= 1f)
        {
            stepProgress -= 1f;
            Step();
        }

        foreach (BaseActor actor in actors)
        {
            actor.UpdatePosition(stepProgress);
        }
    }

    /// <summary>
    /// A turn straight back is ignored.
    /// </summary>
    protected virtual void Step()
    {
        if ((nextDirection.GetVector() + direction.GetVector()).sqrMagnitude > 0.01f)
        {
            direction = nextDirection;
        }

        Vector2 nextPosition = HeadActor.TargetPosition + direction.GetVector() * PublicVariables.DEFAULT_TILE_SIZE;
        foreach (BaseActor actor in actors)
        {
            Vector2 leftPosition = actor.TargetPosition;
            actor.MoveTo(nextPosition);
            nextPosition = leftPosition;
        }
    }

    protected static InputMovementDirection TurnClockwise(InputMovementDirection _direction)
    {
        switch (_direction)
        {
            case InputMovementDirection.Up:
                return InputMovementDirection.Right;
            case InputMovementDirection.Right:
                return InputMovementDirection.Down;
            case InputMovementDirection.Down:
                return InputMovementDirection.Left;
            default:
                return InputMovementDirection.Up;
        }
    }
}
