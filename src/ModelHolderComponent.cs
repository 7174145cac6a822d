/*
 * Holds an actor's base model and a set of active effect coefficients, and republishes their
 * product as LastCalculatedModel through ModelUpdatedEvent after every change. Effects whose
 * duration is about zero are merged into the base model for good. Timed effects are added to the
 * coefficients and removed by a coroutine when they expire. SetModel must run first, because it
 * creates the coefficient set that ApplyEffect needs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModelHolderComponent : MonoBehaviour
{
    public ActorModel LastCalculatedModel { get; internal set; }

    public Callbacks.ActorModelCallback ModelInitedEvent;
    public Callbacks.ActorModelCallback ModelUpdatedEvent;

    /// <summary>
    /// Serialized mirror of the last calculated model, set on each publish.
    /// </summary>
    [SerializeField]
    private ActorModel logModel;

    public ActorModel InitialModel;
    public BaseActor BaseActor;

    ActorModelCoeficients coeficients;

    public bool IgnorePowerUpEffects;

    public bool AbilityDisabled
    {
        get { return LastCalculatedModel.AbilityEnabled < 0; }
    }

    public void SetModel(ActorModel _model)
    {
        InitialModel = _model;
        LastCalculatedModel = _model;
        coeficients = new ActorModelCoeficients();
        SendUpdatedModel();
        if (ModelInitedEvent != null)
        {
            ModelInitedEvent(InitialModel);
        }
    }

    public float AddEffect(int abilityId)
    {
        var addingAbility = SettingsProvider.Instance.Abilities.GetAbilityById(abilityId);
        // Unknown ability ids add nothing and return 0.
        if (addingAbility == null) return 0;
        return AddEffect(addingAbility.effects);
    }

    public float AddEffect(List<AbilityEffectModel> _effectsToAdd)
    {
        float greatestDuration = 0;
        foreach (var step in _effectsToAdd)
        {
            ApplyEffect(step);
            // Returns the longest duration among the effects; durations of 3, 0 and 5 seconds give
            // 5.
            if (step.EffectDurationInSeconds > greatestDuration)
                greatestDuration = step.EffectDurationInSeconds;
        }
        SendUpdatedModel();
        return greatestDuration;
    }

    public void AddEffect(AbilityEffectModel _effectToAdd)
    {
        ApplyEffect(_effectToAdd);
        SendUpdatedModel();
    }

    void ApplyEffect(AbilityEffectModel _effectToAdd)
    {
        // Before SetModel there is no coefficient set, so effects are ignored.
        if (coeficients == null) return;

        // Durations within ±0.1 s count as instant and change the base model permanently.
        if (_effectToAdd.EffectDurationInSeconds <= 0.1f && _effectToAdd.EffectDurationInSeconds >= -.1f)
        {
            InitialModel += _effectToAdd;

            return;
        }
        coeficients.AddEffect(_effectToAdd);
        // Negative durations below -0.1 stay active until they are removed explicitly or cleared.
        if (_effectToAdd.EffectDurationInSeconds >= 0)
        {
            _effectToAdd.TimeBeenAdded = TimeUtil.UtcNow;
            if (gameObject != null)
            {
                StartCoroutine(RemoveEffectWithDelay(_effectToAdd));
            }
            else
            {
                RemoveEffect(_effectToAdd);
            }
        }
    }

    public void RemoveEffect(List<AbilityEffectModel> _effectsToRemove)
    {
        foreach (var step in _effectsToRemove)
        {
            coeficients.RemoveEffect(step);
            step.EffectRemoved();
        }
        SendUpdatedModel();
    }

    public void RemoveEffect(AbilityEffectModel _effectToRemove)
    {
        coeficients.RemoveEffect(_effectToRemove);
        _effectToRemove.EffectRemoved();
        SendUpdatedModel();
    }

    public void CleenUpEffects()
    {
        coeficients.Clear();
        SendUpdatedModel();
    }

    public void UpdateCurrentHealth(float newValue)
    {
        if (LastCalculatedModel == null)
        {
            return;
        }
        LastCalculatedModel.CurrentHealth = newValue;
        // Carries the health share back to the base model: 75 of a calculated maximum of 150 is
        // half, so a base maximum of 100 gets 50. No update is published here.
        InitialModel.CurrentHealth = Mathf.Min(InitialModel.MaxHealth, InitialModel.MaxHealth * (LastCalculatedModel.CurrentHealth / LastCalculatedModel.MaxHealth));
    }

    void SendUpdatedModel()
    {
        LastCalculatedModel = InitialModel * coeficients;
        logModel = LastCalculatedModel;
        if (ModelUpdatedEvent != null)
        {
            ModelUpdatedEvent(LastCalculatedModel);
        }
    }

    IEnumerator RemoveEffectWithDelay(AbilityEffectModel _effect)
    {
        yield return new WaitForSeconds(_effect.EffectDurationInSeconds);
        RemoveEffect(_effect);
    }
}
