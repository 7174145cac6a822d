/*
 * Destructible field object whose sprite follows its health, taken from healthStatuses by the
 * remaining fraction. Its health comes from GameMode based on damagableGroup. When health runs
 * out, DestroyThis swaps in destroyedImage, disables collision and this component, spawns loot,
 * raises events and counts the destruction. A head hitting it reports a crash to its owner, and
 * the object is destroyed when HeadCrashed returns false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteDamagable : BaseFieldComponent
{
    [SerializeField] protected Image ImageToShow;
    [SerializeField] protected HealthComponent healthComponent;
    [SerializeField] protected List<Sprite> healthStatuses;
    [SerializeField] protected Sprite destroyedImage;
    [SerializeField] protected float impactDamage = -50;
    [SerializeField] protected Collider2D collider2d;
    [SerializeField] protected DamagableComponent damagable;
    [SerializeField] protected SpriteDamagableGroup damagableGroup;

    private int healthStatusesCount;

    protected override void Awake()
    {
        base.Awake();
        healthStatusesCount = healthStatuses.Count;
    }

    protected override void Start()
    {
        if (GameManager.Instance != null)
            healthComponent.Init(GameManager.Instance.GameMode.GetHealthBasedOnDamagableGroup(damagableGroup), DestroyThis);
        base.Start();
        healthComponent.healthChangedEvent += OnHealthChanged;
        // Shows the full-health sprite at once rather than waiting for the first change.
        OnHealthChanged(1, false, 0, null);

        healthComponent.HideSliderForever();
    }
    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, filling the references
    /// and health from components on this object.
    /// </summary>
    protected void Reset()
    {
        damagable = GetComponent<DamagableComponent>();
        collider2d = GetComponent<Collider2D>();
        healthComponent = GetComponent<HealthComponent>();
        healthComponent.Init(GameManager.Instance.GameMode.GetHealthBasedOnDamagableGroup(damagableGroup), DestroyThis);
    }

    public override void DestroyThis(DeadReason _reason)
    {
        if (DestroyedEvent != null)
            DestroyedEvent(this, _reason);


        // Unsubscribed before the visual swap, so no later health event replaces destroyedImage.
        healthComponent.healthChangedEvent -= OnHealthChanged;
        EventsSystem.ProccessEvent(new DestructiblesDestroyedEvent());

        ShowDestroyedEffect();
        healthComponent.Disable();
        ImageToShow.overrideSprite = destroyedImage;
        ImageToShow.SetNativeSize();
        damagable.RemoveFromList();
        collider2d.enabled = false;
        enabled = false;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        GameManager.Instance.GameMode.SpawnLootAtLocalPosition(transform.position.x, transform.position.y, null);

        GameManager.Instance.RoundStats.DestructiblesDestroyed++;
    }

    void ShowDestroyedEffect()
    {
        var vfx = GameManager.Instance.GamePool.GetPullable("DamagableDestroyedVFX");

        vfx.SetActive(true);
        var destroyedVFX = vfx.GetComponent<DestroyedObjectLootFieldComponent>();
        destroyedVFX.ShowAtPosition(cachedTr.localPosition);
    }

    protected void OnHealthChanged(float _percenageValue, bool _critical, float _deltaValue, BaseActor _attacker)
    {
        // With 4 statuses, 0.6 gives (int)2.4 = 2, full health 1.0 gives 4 clamped to 3, and 0
        // gives 0, so healthStatuses runs from lowest to highest health.
        int spriteIndex = Mathf.Clamp((int) (healthStatusesCount * _percenageValue), 0, healthStatusesCount - 1);
        ImageToShow.overrideSprite = healthStatuses[spriteIndex];
        ImageToShow.SetNativeSize();
    }
    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Snake, "head crashed - damagable ");

        if (!_head.Owner.HeadCrashed(DeadReason.CollisionObstacle, impactDamage, true))
            DestroyThis(DeadReason.CollisionObstacle);
    }
}
