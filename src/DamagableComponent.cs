/*
 * Makes a game object a target that can be hit. It registers with the game manager's damagables
 * holder in Awake, reduces each incoming value by its defense percentage and passes the result to
 * the sibling HealthComponent. It then updates round statistics and raises events. Group and
 * defense are copied from the ModelHolderComponent whenever that component publishes an updated
 * model. RemoveFromListForTime takes the target out of the holder for a while, and a coroutine
 * adds it back afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(HealthComponent))]
public class DamagableComponent : MonoBehaviour
{
    public ModelHolderComponent ModelComponent { get { return _modelComponent; } }
    /// <summary>
    /// While true, ReceiveDamage returns at once, with no health change, statistics or events.
    /// </summary>
    public bool DamageFreezed { get; set; }
    public Vector3 Position { get { return cachedTr.position; } }
    public Vector3 LocalPosition { get { return cachedTr.localPosition; } }
    [SerializeField]
    bool prioritized;
    [Header("Group for attackables")]
    public AttackGroupId GroupId = AttackGroupId.None;

    Transform cachedTr;
    HealthComponent healthComponent;
    ModelHolderComponent _modelComponent;

    public float DefensePercent = 0;

    public Callbacks.FloatCallback DamageReceivedEvent;
    /// <summary>
    /// Pending re-add started by RemoveFromListForTime; null when nothing is waiting.
    /// </summary>
    Coroutine coroutine;

    void Awake()
    {
        _modelComponent = GetComponent<ModelHolderComponent>();
        if (_modelComponent != null)
        {
            _modelComponent.ModelUpdatedEvent += OnModelUpdated;
        }

        cachedTr = transform;
        healthComponent = GetComponent<HealthComponent>();
        AddToList();
    }

    public void AddToList()
    {
        // Registration is skipped silently when the manager or its holder is not there yet.
        if (GameManager.Instance == null || GameManager.Instance.DamagablesHolder == null)
        {
            return;
        }
        GameManager.Instance.DamagablesHolder.AddDamagableComponent(this, prioritized);
    }

    public void RemoveFromList()
    {
        if (GameManager.Instance.DamagablesHolder == null)
        {
            return;
        }
        GameManager.Instance.DamagablesHolder.RemoveDamagableComponent(this);
    }

    public void RemoveFromListForTime(float delay)
    {
        RemoveFromList();
        // Cancelling first means a second call restarts the delay, instead of leaving two
        // coroutines that would each re-add the target.
        StopCoroutine();
        coroutine = StartCoroutine(WaitingCoroutine(delay));
    }

    void StopCoroutine()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    IEnumerator WaitingCoroutine(float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        AddToList();
        coroutine = null;
    }

    public void OnModelUpdated(ActorModel _model)
    {
        GroupId = _model.groupDamageId;
        DefensePercent = _model.DefensePercent;
    }

    public void ReceiveDamage(float damageIsCritiacal, BaseActor attacker, DeadReason reason)
    {
        ReceiveDamage(new KeyValuePair<float, bool>(damageIsCritiacal, false), attacker, reason);
    }

    public void ReceiveDamage(KeyValuePair<float, bool> damageIsCritiacal, BaseActor attacker, DeadReason reason)
    {
        if (DamageFreezed) return;
        // The value is scaled by the share left after defense. With -50 and DefensePercent 20,
        // health receives -50 * 80 / 100 = -40. The bool in the pair is passed on as the critical
        // flag.
        healthComponent.ReceiveDamage(damageIsCritiacal.Key * (100f - DefensePercent) / 100f, damageIsCritiacal.Value, attacker, reason);
        GameManager.Instance.RoundStats.DamageDealt += damageIsCritiacal.Key * (100f - DefensePercent) / 100f;
        // DamageDealt gets the scaled value, while DamageReceived and the events below get the
        // unscaled Key.
        GameManager.Instance.RoundStats.DamageReceived += damageIsCritiacal.Key;
        if (attacker != null && attacker.Owner != null && attacker.Owner.IsMainSnake)
        {
            EventsSystem.ProccessEvent(new DamageDealEvent(damageIsCritiacal.Key));
        }

        if (ModelComponent != null && ModelComponent.BaseActor != null && ModelComponent.BaseActor.Owner != null && ModelComponent.BaseActor.Owner.IsMainSnake)
        {
            EventsSystem.ProccessEvent(new DamageReceivedEvent(damageIsCritiacal.Key, attacker));
        }

        if (DamageReceivedEvent != null)
        {
            DamageReceivedEvent.Invoke(damageIsCritiacal.Key);
        }
    }

    public void OnDestroy()
    {
        if (_modelComponent != null)
        {
            _modelComponent.ModelUpdatedEvent -= OnModelUpdated;
        }

        if (GameManager.Instance != null)
        {
            GameManager.Instance.DamagablesHolder.RemoveDamagableComponent(this);
        }
    }
}
