/*
 * Repeatedly adds the ability model's effects to actors in its owner's snake. When tagsToContain
 * is set, only actors whose initial model carries every listed tag are affected. On destroy, the
 * effects are removed again from the current matching members, and a main snake's effect card is
 * closed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CurrentSnakeModidierAbilityComponent : BaseAbilityComponent
{
    protected AbilityModel abilityModel;
    protected AbilityEffectCard card;

    [SerializeField] protected string[] tagsToContain = new string[0];

    public override void Init(AbilityModel modelToApply, ActorModel model)
    {
        abilityModel = modelToApply;
        OnModelUpdated(model);
        base.Init(modelToApply, model);
    }

    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null)
            return null;

        if (_baseActor.Owner == null)
            return null;

        List<ModelHolderComponent> tempList = new List<ModelHolderComponent>();

        foreach (var actor in _baseActor.Owner.ActorsInSnake)
        {
            if (tagsToContain.Length == 0)
            {
                tempList.Add(actor.ModelComponent);
            }
            else if (tagsToContain.All(t => actor.ModelComponent.InitialModel.Tags.Contains(t)))
            {
                tempList.Add(actor.ModelComponent);
            }
        }

        return tempList;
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

    protected void RemoveEffect(List<ModelHolderComponent> listToApply)
    {
        if (listToApply == null)
            return;

        foreach (var model in listToApply)
        {
            model.RemoveEffect(abilityModel.effects);
        }
    }

    protected override void OnDestroy()
    {
        // Targets are recomputed at destroy time, so effects come off the snake's current matching
        // members before the base class drops its model-update subscription.
        RemoveEffect(GetAllApplyables());
        base.OnDestroy();

        if (card != null)
            card.SelfDestroy();
    }
}
