/*
 * Damage-triggered abilities instead of timed ones. Init subscribes to the actor's health changes,
 * and StartLoop is empty, so no coroutine runs. On a health drop (critical only, if
 * criticalRequired), a random roll against chanse decides whether PlayAttackArt fires. The base
 * variant targets its own actor, one subclass targets the attacker, and another targets every
 * actor in the attacker's snake.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageActivatedEnemybilityComponent : DamageActivatedLockalAbilityComponent
{
    protected override void OnHealthChanged(float newPercentage, bool _critical, float deltaValue, BaseActor attacker)
    {
        if (criticalRequired && !_critical)
            return;

        if (deltaValue < 0)
        {
            // Fires only when the roll does not exceed chanse: with chanse 0.5, a roll of 0.3
            // passes and a roll of 0.7 returns.
            float randomChans = Random.Range(0.0f, 1.0f);
            if (chanse < randomChans)
                return;

            if (attacker == null)
                return;

            PlayAttackArt(new List<ModelHolderComponent>() { attacker.ModelComponent});
        }
    }
}

public class DamageActivatedEnemySnakeAbilityComponent : DamageActivatedLockalAbilityComponent
{
    protected override void OnHealthChanged(float newPercentage, bool _critical, float deltaValue, BaseActor attacker)
    {
        if (criticalRequired && !_critical)
            return;

        if(deltaValue<0)
        {
            float randomChans = Random.Range(0.0f, 1.0f);
            if (chanse < randomChans)
                return;

            if (attacker == null || attacker.Owner == null)
                return;

            List<ModelHolderComponent> tempList = new List<ModelHolderComponent>();

            // Collects every actor of the attacking snake, so the effect lands on all of them.
            foreach (var actor in attacker.Owner.ActorsInSnake)
            {
                tempList.Add(actor.ModelComponent);
            }
            PlayAttackArt(tempList);
        }
       
    }
}

public class DamageActivatedLockalAbilityComponent : BaseAbilityComponent
{
    [SerializeField] protected float chanse = 0.5f;
    [SerializeField] protected bool criticalRequired;

    private AbilityModel abilityModel;
    AbilityEffectCard card;

    public override void Init(AbilityModel modelToApply, ActorModel model)
    {
        abilityModel = modelToApply;
        OnModelUpdated(model);

        // Subscribed here rather than in Awake; OnDestroy removes the handler only when _baseActor
        // and its HealthComponent still exist.
        _baseActor.HealthComponent.healthChangedEvent += OnHealthChanged;
        base.Init(modelToApply, model);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_baseActor != null && _baseActor.HealthComponent)
        {
            _baseActor.HealthComponent.healthChangedEvent -= OnHealthChanged;
        }
    }

    /// <summary>
    /// Empty override, so the base Init call starts no loop and effects come only from
    /// OnHealthChanged.
    /// </summary>
    public override void StartLoop()
    {
    }

    protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
        foreach (var model in listToApply)
        {
            model.AddEffect(abilityModel.effects);
        }
    }

    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null)
            return null;

        if (_baseActor.Owner == null)
            return null;

       return new List<ModelHolderComponent> { _baseActor.ModelComponent };
    }

    protected virtual void OnHealthChanged(float newPercentage, bool _critical, float deltaValue, BaseActor attacker)
    {
        if (criticalRequired && !_critical)
            return;

        // Here the roll happens before the sign of deltaValue is checked, so healing and zero
        // changes also roll.
        float randomChans = Random.Range(0.0f, 1.0f);
        if (chanse < randomChans)
            return;

        if (deltaValue < 0)
        {

            PlayAttackArt(GetAllApplyables());
        }
    }
}
