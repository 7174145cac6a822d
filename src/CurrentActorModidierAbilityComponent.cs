/*
 * On each loop pass, adds the ability model's effects to its own actor while that actor has an
 * Owner. For the main snake it also opens a BattlePanel effect card for the first effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class CurrentActorModidierAbilityComponent : BaseAbilityComponent
{
    private AbilityModel abilityModel;
    AbilityEffectCard card;

    public override void Init(AbilityModel modelToApply, ActorModel model)
    {
        abilityModel = modelToApply;
        // Runs before base.Init so DelayInSec comes from the actor model before the loop starts.
        OnModelUpdated(model);

        base.Init(modelToApply, model);
    }

    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null)
            return null;

        if (_baseActor.Owner == null)
            return null;

        return new List<ModelHolderComponent> { _baseActor.ModelComponent };
    }

    protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
        foreach (var model in listToApply)
        {
            model.AddEffect(abilityModel.effects);
        }

        if (_baseActor.Owner.IsMainSnake)
            card = ScreenController.Instance.GetExistPanel<BattlePanel>().StartEffect(abilityModel.effects[0]);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Only the card from the latest application is held here and destroyed.
        if (card != null)
            card.SelfDestroy();
    }
}
