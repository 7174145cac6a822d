using System;
using Scripts.Core.Types;
using Scripts.Services.Jobs.Providers.Objective.Events;
using UnityEngine;

/// <summary>
/// One fighter on the field, alone or as a link of a snake. It steps from tile to tile as its
/// snake tells it and is drawn between the two. Only the head of a snake collides: its trigger
/// reports field objects it touches and crashes into actors of other snakes.
/// </summary>
[RequireComponent(typeof(ModelHolderComponent), typeof(DamagableComponent), typeof(AttackableComponent))]
[RequireComponent(typeof(BoxCollider2D))]
public class BaseActor : MonoBehaviour
{
    [NonSerialized]
    public AttackableComponent attackableComponent;
    [NonSerialized]
    public DamagableComponent damagableComponent;

    /// <summary>
    /// How far ahead of the actor, in its move direction, its attacks start.
    /// </summary>
    [SerializeField]
    private float directionImageOffset = 16f;

    private Transform cachedTr;
    private Vector2 fromPosition;
    private Vector2 targetPosition;

    public BaseSnake Owner { get; set; }
    public ActorModel Model => ModelComponent.LastCalculatedModel;
    public ModelHolderComponent ModelComponent { get; private set; }
    public HealthComponent HealthComponent { get; private set; }
    public Transform Transform => cachedTr;
    public Vector2 CurrentPosition => cachedTr.position;
    /// <summary>
    /// The tile the actor is stepping to.
    /// </summary>
    public Vector2 TargetPosition => targetPosition;
    public Vector2 ForwardDirection { get; private set; } = Vector2.up;
    public Vector3 CurrentMoveDirectionImageOffest => ForwardDirection * directionImageOffset;
    public bool IsDestroyed { get; private set; }

    void Awake()
    {
        cachedTr = transform;
        ModelComponent = GetComponent<ModelHolderComponent>();
        HealthComponent = GetComponent<HealthComponent>();
        damagableComponent = GetComponent<DamagableComponent>();
        attackableComponent = GetComponent<AttackableComponent>();
        PlaceAt(cachedTr.position);
    }

    /// <summary>
    /// Health is reset to the model's full health after the model is set, which also writes it
    /// back to the model.
    /// </summary>
    public void SetModel(ActorModel _model)
    {
        IsDestroyed = false;
        ModelComponent.BaseActor = this;
        ModelComponent.SetModel(_model);
        HealthComponent.Init(Model.MaxHealth, DestroyThis);
        AddAbility(_model);
        attackableComponent.Init(this);
    }

    /// <summary>
    /// The ability is made as a direct child, because it looks its actor up through its parent
    /// when it wakes.
    /// </summary>
    private void AddAbility(ActorModel _model)
    {
        if (_model.AbilityNameId <= 0)
            return;

        AbilityModel ability = Singleton<SettingsProvider>.Instance.Abilities.GetAbilityById(_model.AbilityNameId);
        GameObject prefab = ability != null ? ResourcesManager.GetAbilityById(ability.PrefabId) : null;
        if (prefab == null)
            return;

        var abilityComponent = Instantiate(prefab, cachedTr).GetComponent<BaseAbilityComponent>();
        if (abilityComponent != null)
            abilityComponent.Init(ability, _model);
    }

    public void AddToAttackableList()
    {
        damagableComponent.AddToList();
    }

    public void PlaceAt(Vector2 _position)
    {
        fromPosition = _position;
        targetPosition = _position;
        cachedTr.position = _position;
    }

    public void MoveTo(Vector2 _target)
    {
        Vector2 step = _target - targetPosition;
        if (step.sqrMagnitude > 0f)
        {
            step.Normalize();
            ForwardDirection = step;
        }
        fromPosition = targetPosition;
        targetPosition = _target;
    }

    /// <summary>
    /// Draws the actor at the given share of its current step.
    /// </summary>
    public void UpdatePosition(float _stepProgress)
    {
        cachedTr.position = Vector3.Lerp(fromPosition, targetPosition, _stepProgress);
    }

    public void DestroyThis(DeadReason _reason)
    {
        if (IsDestroyed)
            return;
        IsDestroyed = true;

        EventsSystem.ProccessEvent(new ActorDeadEvent(this, _reason));
        EventsSystem.ProccessEvent(new DefeatEnemyJobEvent(this, _reason));

        if (GameManager.Instance != null)
        {
            GameManager.Instance.ActorDead(this, _reason);
            if (Owner != null && Owner.IsMainSnake)
            {
                GameManager.Instance.RoundStats.CharactersPerished++;
                InventoryManager.DeadInBattle(Model.ID);
            }
            else if (_reason == DeadReason.OutOfHealth || _reason == DeadReason.CollisionActor)
            {
                GameManager.Instance.RoundStats.EnemiesKilled++;
            }
            damagableComponent.RemoveFromList();
        }

        if (Owner != null)
        {
            Owner.ActorDestroyed(this, _reason);
        }
        Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (IsDestroyed || Owner == null || Owner.HeadActor != this)
            return;

        var fieldComponent = _other.GetComponent<BaseFieldComponent>();
        if (fieldComponent != null)
        {
            fieldComponent.ComponentCollidedByHeadOfSnake(this);
            return;
        }

        var actor = _other.GetComponent<BaseActor>();
        if (actor != null && !actor.IsDestroyed && actor.Owner != Owner && actor.Model != null)
        {
            Owner.HeadCrashed(DeadReason.CollisionActor, actor.Model.ImpactDamage, false);
        }
    }
}
