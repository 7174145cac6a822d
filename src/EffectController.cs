using System;
using System.Collections.Generic;

/// <summary>
/// Counts down the timed effects of the snakes and tells the HUD when one is added, updated or
/// removed. Adding an effect that is still running restarts it instead of adding it twice.
/// </summary>
public class EffectController
{
    public event Action<EffectModel> OnAddNewEffect;
    public event Action<EffectModel> OnRemoveEffect;
    public event Action<EffectModel> OnUpdateEffect;

    private readonly List<EffectModel> effects = new List<EffectModel>();

    public void AddEffect(int _snakeId, string _effectName, float _time)
    {
        EffectModel effect = effects.Find(e => e.SnakeId == _snakeId && e.Name == _effectName);
        if (effect != null)
        {
            effect.Duration = _time;
            effect.TimeLeft = _time;
            OnUpdateEffect?.Invoke(effect);
            return;
        }

        effect = new EffectModel(_snakeId, _effectName, _time, ResourcesManager.GetSprite(_effectName));
        effects.Add(effect);
        OnAddNewEffect?.Invoke(effect);
    }

    public void UpdateAllEffects(float _deltaTime)
    {
        for (int i = effects.Count - 1; i >= 0; i--)
        {
            EffectModel effect = effects[i];
            effect.TimeLeft -= _deltaTime;
            if (effect.Active)
            {
                OnUpdateEffect?.Invoke(effect);
            }
            else
            {
                effects.RemoveAt(i);
                OnRemoveEffect?.Invoke(effect);
            }
        }
    }
}
