using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy squad: chases the head of its target snake, choosing a new direction only every
/// AISkipsMovements tiles of the difficulty, and keeps a tile away from the walls.
/// </summary>
public class AISnake : BaseSnake
{
    protected BaseSnake target;

    private Callbacks.SnakeDeadCallback onDead;
    private int stepsToNextChoice;

    public void Init(SimpleGameMode _gameMode, List<BaseActor> _actors, Vector2 _position, float _speed,
                     BaseSnake _target, Callbacks.SnakeDeadCallback _onDead)
    {
        gameMode = _gameMode;
        speedCoef = _speed;
        target = _target;
        onDead = _onDead;

        foreach (BaseActor actor in _actors)
        {
            if (actors.Count == 0)
            {
                actor.PlaceAt(_position);
            }
            AddPlayer(actor);
        }

        if (actors.Count > 0)
        {
            gameMode.UpdateCall += Move;
        }
    }

    /// <summary>
    /// Where the snake is heading for: the target's head, or straight on when there is none.
    /// </summary>
    protected virtual Vector2 GetGoal()
    {
        if (target != null && target.HeadActor != null)
        {
            return target.HeadActor.TargetPosition;
        }
        return HeadActor.TargetPosition + direction.GetVector() * PublicVariables.DEFAULT_TILE_SIZE;
    }

    protected override void Step()
    {
        if (--stepsToNextChoice <= 0)
        {
            stepsToNextChoice = gameMode.Settings.Difficulty.AISkipsMovements;
            nextDirection = ChooseDirection(GetGoal() - HeadActor.TargetPosition);
        }

        // Turns away from a wall right ahead, whatever the choice.
        for (int i = 0; i < 4 && !IsInsideField(nextDirection); i++)
        {
            nextDirection = TurnClockwise(nextDirection);
        }

        base.Step();
    }

    private InputMovementDirection ChooseDirection(Vector2 _toGoal)
    {
        bool horizontal = Mathf.Abs(_toGoal.x) > Mathf.Abs(_toGoal.y);
        InputMovementDirection choice = horizontal
            ? (_toGoal.x > 0 ? InputMovementDirection.Right : InputMovementDirection.Left)
            : (_toGoal.y > 0 ? InputMovementDirection.Up : InputMovementDirection.Down);

        // The goal is behind: go round by the other axis.
        if ((choice.GetVector() + direction.GetVector()).sqrMagnitude < 0.01f)
        {
            choice = horizontal
                ? (_toGoal.y > 0 ? InputMovementDirection.Up : InputMovementDirection.Down)
                : (_toGoal.x > 0 ? InputMovementDirection.Right : InputMovementDirection.Left);
        }
        return choice;
    }

    private bool IsInsideField(InputMovementDirection _direction)
    {
        Vector4 bounds = GameManager.Instance.LevelBounds;
        Vector2 next = HeadActor.TargetPosition + _direction.GetVector() * PublicVariables.DEFAULT_TILE_SIZE * 2;
        return next.x > bounds.x && next.x < bounds.z && next.y < bounds.y && next.y > bounds.w;
    }

    protected override void OnDead(DeadReason _reason)
    {
        if (onDead != null)
        {
            onDead(this, _reason);
        }
    }
}
