/*
 * Runs timed abilities for an actor, attached as a child of that actor. Awake finds the parent's
 * BaseActor and ModelHolderComponent and subscribes to model updates, which copy AbilityDelay into
 * DelayInSec. Init starts a coroutine that keeps asking subclasses for targets through
 * GetAllApplyables. When targets come back, PlayAttackArt either plays attackArt toward the first
 * target and applies the effect in its callback, or applies the effect at once. Subclasses supply
 * the targets and the effect, since this class returns no targets and applies nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseAbilityComponent : MonoBehaviour
{
    [SerializeField] protected BaseAttack attackArt;

    public float DelayBetweenAttacks = 0.3f;
    public float DelayInSec = 0.5f;
    public bool LoopedAbility = true;

    protected Transform _tr;
    protected BaseActor _baseActor;
    protected ModelHolderComponent modelComponent;
    /// <summary>
    /// Targets found by the latest CheckAbilityToApply; null when GetAllApplyables returned none.
    /// </summary>
    protected List<ModelHolderComponent> _lastDamagables;
    protected Coroutine loopCoroutine;

    protected Vector3 ActorDirectionImageOffest
    {
        get
        {
            return _baseActor.CurrentMoveDirectionImageOffest;
        }
    }

    protected Vector2 ActorDirectionAttackForwardDirection
    {
        get
        {
            return _baseActor.ForwardDirection;
        }
    }


    protected virtual void OnDestroy()
    {
        if (modelComponent != null)
        {
            modelComponent.ModelUpdatedEvent -= OnModelUpdated;
        }
    }
    
    void Awake()
    {
        _tr = transform;
        // Both lookups go through the parent, so this component must sit on a child of the actor;
        // with no parent transform Awake throws.
        _baseActor = _tr.parent.GetComponent<BaseActor>();
        modelComponent = _tr.parent.GetComponent<ModelHolderComponent>();
        if (modelComponent != null)
        {
            modelComponent.ModelUpdatedEvent += OnModelUpdated;
        }
    }

    public virtual void Init(AbilityModel modelToApply, ActorModel model)
    {
        StartLoop();
    }

    public virtual void StartLoop()
    {
        loopCoroutine = StartCoroutine(StartAbilityLoop());
    }
    public virtual void OnModelUpdated(ActorModel model)
    {
        if (model == null)
            return;

       
            DelayInSec = model.AbilityDelay;
       
    }
    
    /// <summary>
    /// Each pass waits DelayBetweenAttacks and adds DelayInSec only after a successful check. With
    /// the defaults 0.3 and 0.5, a successful ability repeats every 0.8 seconds and a failed check
    /// retries every 0.3. Once LoopedAbility is false the loop exits and one last check runs.
    /// </summary>
    IEnumerator StartAbilityLoop()
    {
        while (LoopedAbility)
        {
            yield return new WaitForSeconds(DelayBetweenAttacks);
            if (CheckAbilityToApply())
            {
                yield return new WaitForSeconds(DelayInSec);
            }
        }

        CheckAbilityToApply();
    }

    public virtual bool CheckAbilityToApply()
    {
        // A disabled ability counts as applied, so the loop still takes the longer wait without
        // doing anything.
        if (_baseActor.ModelComponent.AbilityDisabled)
            return true;

        _lastDamagables = GetAllApplyables();

        if (_lastDamagables != null)
        {
            PlayAttackArt(_lastDamagables);
            return true;
        }

        return false;
    }

    protected virtual void PlayAttackArt(List<ModelHolderComponent> listToApply)
    {
        if (attackArt == null)
        {
            ApplayEffect(listToApply);
            return;
        }

        if (listToApply.Count == 0)
        {
            return;
        }

        if (modelComponent == null || modelComponent.LastCalculatedModel == null)
        {
            ApplayEffect(listToApply);
            return;
        }

        // The callback applies the effect to the whole list, not only to the first target used to
        // aim the art.
        attackArt.StartAttack(modelComponent.LastCalculatedModel,
            null,
            _tr,
            listToApply[0].transform,
            ActorDirectionAttackForwardDirection,
            ActorDirectionImageOffest,
            (damagables) =>
            {
                ApplayEffect(listToApply);
            },
            1f);
    }

    protected virtual List<ModelHolderComponent> GetAllApplyables()
    {
        return null;
    }

    protected virtual void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
    }
}
