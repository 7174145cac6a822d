using UnityEngine;

/// <summary>
/// One timed effect of a snake as the HUD shows it.
/// </summary>
public class EffectModel
{
    public readonly int SnakeId;
    public readonly string Name;

    public float Duration;
    public float TimeLeft;

    public EffectModel(int _snakeId, string _name, float _duration, Sprite _sprite)
    {
        SnakeId = _snakeId;
        Name = _name;
        EffectSprite = _sprite;
        Duration = _duration;
        TimeLeft = _duration;
    }

    public bool Active => TimeLeft > 0f;
    public Sprite EffectSprite { get; private set; }
    /// <summary>
    /// Share of the time left, from 1 when added to 0 when expired.
    /// </summary>
    public float FillAmount => Duration > 0f ? Mathf.Clamp01(TimeLeft / Duration) : 0f;
}
