/*
 * Base for field loot drawn as a UI Image that lives for a fixed time and is picked up only by the
 * main snake's head. Each frame, Update pulls the loot toward that head while the loot magnet
 * runs, ages it, and toggles the image during the last LOOT_BLINK_TIME seconds. A pickup plays the
 * sound, shows a pooled VFX and lets the subclass grant its reward, then the object returns to the
 * pool.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled loot drawn as a UI image: the main snake's head picks it up, the loot magnet pulls it
/// toward that head, and it blinks out at the end of its lifespan.
/// </summary>
public abstract class ImageLootFieldComponent : BaseFieldComponent
{
    [SerializeField] protected float lifespan = 7f;
    [SerializeField] protected float flashDuration = 0.1f;
    [SerializeField] protected AudioClip soundToPlay;
    [SerializeField] protected string collectedVFXName = PublicVariables.LOOT_COLLECTED_VFX;
    [SerializeField] protected Image image;

    /// <summary>
    /// Coins, xp or whatever the subclass grants.
    /// </summary>
    public int amount;

    private float timeAlive;
    private float nextFlashTime;
    private bool collected;

    protected override void Start()
    {
        base.Start();
        ResetToDefault();
    }

    private void ResetToDefault()
    {
        timeAlive = 0f;
        nextFlashTime = 0f;
        collected = false;
        if (image != null)
        {
            image.enabled = true;
        }
    }

    protected virtual void Update()
    {
        if (GameManager.Instance.GameMode.LootMagnetTimeLeft > 0f)
        {
            Vector3 playerPos = GameManager.Instance.GameMode.MainSnake.HeadActor.Transform.position;
            float distanceToPlayer = VectorNormalizer.SqrtGetMagnitudeXY(playerPos - cachedTr.position);
            // The lerp factor is speed times deltaTime divided by the distance, so the loot moves
            // about LOOT_MAGNET_SPEED units per second at any range; for example, speed 500, dt
            // 0.02 and distance 200 give 0.05, which is 10 units.
            cachedTr.position = Vector3.Lerp(cachedTr.position, playerPos, PublicVariables.LOOT_MAGNET_SPEED * Time.deltaTime / distanceToPlayer);
        }

        timeAlive += Time.deltaTime;
        if (timeAlive > lifespan)
        {
            DestroyThis(DeadReason.OutOfTimeOnField);
            return;
        }

        if (image != null && timeAlive >= lifespan - PublicVariables.LOOT_BLINK_TIME && Time.time >= nextFlashTime)
        {
            image.enabled = !image.enabled;
            nextFlashTime = Time.time + flashDuration;
        }
    }

    protected abstract void OnPickUpBy(BaseActor _head);

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        // The flag stops a second head contact in the same life from granting the reward twice.
        if (collected || !_head.Owner.IsMainSnake)
            return;

        collected = true;
        SoundsPlayer.Instance.PlaySound(soundToPlay);
        ShowCollectedVFX();
        OnPickUpBy(_head);
        DestroyThis(DeadReason.Collected);
    }

    /// <summary>
    /// Goes back to the pool instead of being destroyed.
    /// </summary>
    public override void DestroyThis(DeadReason _reason)
    {
        if (DestroyedEvent != null)
            DestroyedEvent(this, _reason);

        // Reset before returning to the pool, so a reused instance starts visible, uncollected and
        // with its full lifespan.
        ResetToDefault();
        GameManager.Instance.GamePool.ReturnPoolable(gameObject.name, gameObject);
    }

    private void ShowCollectedVFX()
    {
        if (string.IsNullOrEmpty(collectedVFXName))
            return;

        var vfx = GameManager.Instance.GamePool.GetPullable(collectedVFXName);
        if (vfx == null)
            return;

        var destroyedVFX = vfx.GetComponent<DestroyedObjectLootFieldComponent>();
        if (destroyedVFX != null)
            destroyedVFX.ShowAtPosition(cachedTr.position);
    }
}
