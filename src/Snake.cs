using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's squad: steered by swipes from InputManager and followed by the camera. After a
/// paid continue the same object is reset and refilled, so its subscribers stay.
/// </summary>
public class Snake : BaseSnake
{
    private static int snakesCreated;

    public event Callbacks.SnakeDeadCallback Dead;

    public int SnakeId { get; private set; }
    /// <summary>
    /// True when no dead actor is left to revive.
    /// </summary>
    public bool IgnoreYOLO => destroyedModels.Count == 0;

    public Snake(SimpleGameMode _gameMode, bool _isMain)
    {
        gameMode = _gameMode;
        IsMainSnake = _isMain;
        SnakeId = ++snakesCreated;
    }

    public LinkedListNode<BaseActor> GetFirst()
    {
        return actors.First;
    }

    /// <summary>
    /// Empties the snake for a new life; the characters that died in the last one are back in
    /// battle.
    /// </summary>
    public void Reset()
    {
        if (IsMainSnake && destroyedModels.Count > 0)
        {
            var ids = new List<string>();
            foreach (ActorModel model in destroyedModels)
            {
                ids.Add(model.ID);
            }
            InventoryManager.ResurectInBattle(ids);
        }

        destroyedModels.Clear();
        actors.Clear();
        IsDead = false;
        stepProgress = 0f;
        direction = nextDirection = InputMovementDirection.Up;
    }

    public void InitFirst(BaseActor _head, CameraFolower _cameraFolower, Vector2 _position)
    {
        _head.PlaceAt(_position);
        AddPlayer(_head);
        _cameraFolower.Follow(this);

        gameMode.UpdateCall -= Move;
        gameMode.UpdateCall += Move;
        if (IsMainSnake && InputManager.Instance != null)
        {
            InputManager.Instance.MovementTraked -= OnInputUpdated;
            InputManager.Instance.MovementTraked += OnInputUpdated;
        }
    }

    /// <summary>
    /// The new direction is taken at the next tile.
    /// </summary>
    public void OnInputUpdated(InputMovementDirection _direction)
    {
        nextDirection = _direction;
    }

    /// <summary>
    /// Stops listening to swipes; the snake still moves and OnInputUpdated still steers it.
    /// </summary>
    public void UnassignMovementUpdates()
    {
        if (InputManager.Instance != null)
        {
            InputManager.Instance.MovementTraked -= OnInputUpdated;
        }
    }

    protected override void Step()
    {
        base.Step();
        GameManager.Instance.RoundStats.DistanceWalked += PublicVariables.DEFAULT_TILE_SIZE;
    }

    protected override void OnDead(DeadReason _reason)
    {
        UnassignMovementUpdates();
        if (Dead != null)
        {
            Dead(this, _reason);
        }
    }
}
