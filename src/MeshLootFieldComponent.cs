/*
 * Pooled mesh loot. While a loot magnet is active it drifts toward the main snake's head; it
 * blinks during its last LOOT_BLINK_TIME seconds and is removed once lifespan passes. Only the
 * main snake's head can collect it, which plays sound and VFX, calls the subclass's OnPickUpBy and
 * removes it. DestroyThis raises DestroyedEvent, resets state and returns the object to the pool
 * under its name.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class MeshLootFieldComponent : BaseMeshFieldComponent
{
    [SerializeField] protected float lifespan = 7f;           // Total duration the item exists
    [SerializeField] protected float flashDuration = 0.1f;    // Duration for each visibility state
    [SerializeField] protected AudioClip soundToPlay;
    [SerializeField] protected string collectedVFXName = "LootCollectedVFX";

    private float timeAlive = 0f;
    public int amount;

    /// <summary>
    /// Guards against a second pickup before the object leaves the map.
    /// </summary>
    private bool collected = false;
    private float nextFlashTime = 0f;
    private MeshRenderer meshRenderer;

    public bool Collected { get => collected; }

    protected override void Awake()
    { 
        base.Awake();
        meshRenderer = GetComponent<MeshRenderer>();
    }
    protected override void Start()
    {
        base.Start();
        ResetToDefault();
    }

    /// <summary>
    /// Pooled objects are reused, so the timer, flags and visibility are cleared for the next
    /// spawn.
    /// </summary>
    private void ResetToDefault()
    {

        timeAlive = 0f;
        collected = false;
        nextFlashTime = 0f;

        if (meshRenderer != null)
        {
            meshRenderer.enabled = true;
        }
    }

    protected override void Update()
    {
        if (GameManager.Instance.GameMode.LootMagnetTimeLeft > 0f)
        {
            Vector3 playerPos = GameManager.Instance.GameMode.MainSnake.HeadActor.Transform.position;
            float distanceToPlayer = VectorNormalizer.SqrtGetMagnitudeXY(playerPos - transform.position);

            // The Lerp fraction grows as the loot nears the head; once speed × deltaTime reaches
            // distanceToPlayer the fraction is 1 and the loot lands on the head.
            transform.position = Vector3.Lerp(transform.position, playerPos, PublicVariables.LOOT_MAGNET_SPEED * Time.deltaTime / distanceToPlayer);
        }

        if (meshRenderer == null)
            return;


        imageSettings.z = Mathf.Ceil(imageId.x);
        imageSettings.w = Mathf.Ceil(imageId.y);

        UpdateImagePosition(imageSettings);

        // Time only accumulates while meshRenderer exists, since the return above skips this line
        // otherwise.
        timeAlive += Time.deltaTime;

        // Remove loot after its lifespan
        if (timeAlive > lifespan)
            RemoveFromMap(DeadReason.OutOfTimeOnField);

        // Handle flashing effect when close to the end of its lifespan
        if (!collected && timeAlive >= lifespan - PublicVariables.LOOT_BLINK_TIME && Time.time >= nextFlashTime)
        {
            // With flashDuration 0.1 the mesh toggles every 0.1 seconds, alternating visible and
            // hidden until it is collected or removed.
            meshRenderer.enabled = !(meshRenderer.enabled);  // Toggle visibility
            nextFlashTime = Time.time + flashDuration;
        }
    }

    protected abstract void OnPickUpBy(BaseActor _head);

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        if (!_head.Owner.IsMainSnake)
            return;

        if (!collected)
        {
            collected = true;

            PlayCollectedSound();
            ShowCollectedVFX();

            // Runs after sound and VFX but before RemoveFromMap, so subclasses act while the
            // object is still on the map.
            OnPickUpBy(_head);

            RemoveFromMap(DeadReason.Collected);
        }
    }

    public override void DestroyThis(DeadReason _reason)
    {
        if (DestroyedEvent != null)
            DestroyedEvent(this, _reason);

        ResetToDefault();
        // The pool key is the object's name, so renaming a spawned instance changes where it
        // returns.
        GameManager.Instance.GamePool.ReturnPoolable(gameObject.name, gameObject);
    }

    protected virtual void PlayCollectedSound()
    {
        SoundsPlayer.Instance.PlaySound(soundToPlay);
    }

    protected virtual void ShowCollectedVFX()
    {
        if (string.IsNullOrEmpty(collectedVFXName))
            return;

        var vfx = GameManager.Instance.GamePool.GetPullable(collectedVFXName);
        vfx.SetActive(true);
        var destroyedVFX = vfx.GetComponent<DestroyedObjectLootFieldComponent>();
        destroyedVFX.ShowAtPosition(cachedTr.position);
    }

}
