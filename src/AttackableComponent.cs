using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes an actor attack: while the round runs, every DelayInSec it hits the first damagable of
/// another group in its attack cone, through the pooled art of its attack, with a chance of a
/// critical hit and splash damage around the target.
/// </summary>
public class AttackableComponent : MonoBehaviour
{
    private BaseActor actor;
    private Coroutine attackLoop;

    public void Init(BaseActor _actor)
    {
        actor = _actor;
        if (attackLoop != null)
        {
            StopCoroutine(attackLoop);
        }
        attackLoop = StartCoroutine(AttackLoop());
    }

    IEnumerator AttackLoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(actor.Model.DelayInSec);
            if (!GameFlowManager.GameplayRun)
            {
                continue;
            }

            ActorModel model = actor.Model;
            DamagableComponent target = GameManager.Instance.DamagablesHolder.GetFirstDamagable(actor.Transform,
                actor.ForwardDirection, model.groupAttackId, model.AttackDistance * model.AttackDistance,
                model.AttackAngle, model.AttackAngleOffset);
            if (target != null)
            {
                Attack(target);
            }
        }
    }

    /// <summary>
    /// Attacks the target at once, wherever it is. Without a pooled art for the attack the hit
    /// lands at once.
    /// </summary>
    public void Attack(DamagableComponent _target)
    {
        ActorModel model = actor.Model;
        Pool pool = GameManager.Instance.GamePool;
        string artName = string.Format(PublicVariables.ATTACK_NAME_PREFIX, model.AttackNameId);
        GameObject artObject = pool.GetPullable(artName);
        BaseAttack art = artObject != null ? artObject.GetComponent<BaseAttack>() : null;
        if (art == null)
        {
            if (artObject != null)
            {
                pool.ReturnPoolable(artName, artObject);
            }
            Hit(_target, model);
            return;
        }

        art.StartAttack(model, _target, actor.Transform, _target.transform, actor.ForwardDirection,
            actor.CurrentMoveDirectionImageOffest, (damagables) =>
            {
                pool.ReturnPoolable(artName, artObject);
                foreach (var damagable in damagables)
                {
                    Hit(damagable, model);
                }
            }, 1f);
    }

    private void Hit(DamagableComponent _target, ActorModel _model)
    {
        if (_target == null)
        {
            return;
        }

        bool critical = Random.Range(0f, 100f) < _model.CriticalChancePercent;
        float damage = _model.Damage * (critical ? GameManager.Instance.CriticalDamageCoef : 1f);
        _target.ReceiveDamage(new KeyValuePair<float, bool>(damage, critical), actor, DeadReason.OutOfHealth);

        if (_model.SplashRange <= 0f || _model.SplashDamage == 0f)
        {
            return;
        }

        var splashed = GameManager.Instance.DamagablesHolder.GetDamagablesInRange(_target.Position,
            _model.groupAttackId, _model.SplashRange * _model.SplashRange, AttackType.Splash);
        foreach (var pair in splashed)
        {
            if (pair.Key != _target)
            {
                pair.Key.ReceiveDamage(_model.SplashDamage, actor, DeadReason.OutOfHealth);
            }
        }
    }
}
