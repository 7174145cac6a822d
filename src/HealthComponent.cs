/*
 * Tracks an object's health as two values. WantedHealtAmount changes at once when a change
 * arrives, while the displayed CurrentHealtAmount eases toward it each frame in Update. The
 * displayed value drives a slider whose colour follows the remaining share. Changes are signed:
 * negative values lower health and positive ones raise it, capped at the maximum. Reaching zero or
 * less marks the component destroyed and calls the callback given to Init. Health and maximum are
 * also taken from the ModelHolderComponent on each published model, and each displayed value is
 * pushed back to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthComponent : MonoBehaviour
{
    readonly Color color100 = Color.green;
    readonly Color color66 = Color.yellow;
    readonly Color color33 = Color.red;
    float _currentHealthAmount;
    public float InitialHealtAmount;
    public float WantedHealtAmount;
    public float CurrentHealtAmount
    {
        get { return _currentHealthAmount; }
        set
        {
            _currentHealthAmount = value;
            if (slider != null)
            {
                slider.value = value;
                if (sliderImage != null)
                {
                    // The colour follows the filled share: 50 of 100 gives 0.5, which is above
                    // 0.33 but not above 0.66, so the bar is yellow.
                    if (slider.value / slider.maxValue > 0.66f)
                    {
                        sliderImage.color = color100;
                    }
                    else if (slider.value / slider.maxValue > 0.33f)
                    {
                        sliderImage.color = color66;
                    }
                    else
                    {
                        sliderImage.color = color33;
                    }
                }
            }
            if (modelComponent != null)
            {
                // Pushes the displayed value back to the model holder, which does not republish
                // the model, so OnModelUpdated is not re-entered from here.
                modelComponent.UpdateCurrentHealth(value);
            }
            // Each assignment restarts the show timer, so at full health the bar stays visible for
            // timeToShowSlider seconds after the last change.
            timeToShowLeft = timeToShowSlider;
        }
    }
    public float CurrentSliderValue
    {
        get { return slider.value; }
    }

    [SerializeField]
    Slider slider;
    [SerializeField]
    AudioClip hitSound;
    [SerializeField]
    Image effectImmage;

    /// <summary>
    /// Based on the target value, not on the eased displayed one.
    /// </summary>
    public bool Destroyed { get { return WantedHealtAmount < 0; } }
    public bool Damaged { get { return _currentHealthAmount < InitialHealtAmount; } }

    Callbacks.DeadCallback DestroyedEvent;
    public Callbacks.DamageReceivedCallback healthChangedEvent;
    /// <summary>
    /// Set when the target value reaches zero or less; after that, ReceiveDamage is ignored until
    /// Init clears it.
    /// </summary>
    bool destroyed = false;

    ModelHolderComponent modelComponent;

    Coroutine imageShowerCoroutine;

    Image sliderImage;

    /// <summary>
    /// Set by HideSliderForever; it blocks ShowSlider and all slider handling in Update.
    /// </summary>
    bool neverShow;

    [SerializeField]
    float timeToShowSlider = 2;

    /// <summary>
    /// Seconds the slider stays visible while health is full; -1 means the timer is idle.
    /// </summary>
    float timeToShowLeft;

    void OnDestroy()
    {
        if (modelComponent != null)
        {
            modelComponent.ModelUpdatedEvent -= OnModelUpdated;
        }
    }

    void Awake()
    {
        if (slider != null)
        {
            sliderImage = slider.fillRect.GetComponent<Image>();
        }

        modelComponent = GetComponent<ModelHolderComponent>();
        if (modelComponent != null)
        {
            modelComponent.ModelUpdatedEvent += OnModelUpdated;
        }
    }

    void Start()
    {
        var baseFieldComponent = GetComponent<BaseFieldComponent>();
        if (baseFieldComponent != null)
        {
            // Objects with a BaseFieldComponent start with the inspector's InitialHealtAmount and
            // use its DestroyThis as the death callback.
            Init(InitialHealtAmount, baseFieldComponent.DestroyThis);
        }

        if (effectImmage != null)
        {
            effectImmage.gameObject.SetActive(false);
        }
    }

    public void UpdateHealth(float currentHealth, float maxHealth)
    {
        InitialHealtAmount = maxHealth;
        WantedHealtAmount = currentHealth;
        if (slider != null)
        {
            slider.maxValue = InitialHealtAmount;
        }
        // Only the integer parts are compared, so 40.2 to 40.7 plays no effect.
        if ((int)WantedHealtAmount != (int)CurrentHealtAmount)
        {
            // The signed difference picks the animation: a raised target gives a positive value
            // and the increase animation.
            ApplyHealthChageEffect(WantedHealtAmount - CurrentHealtAmount, DeadReason.OutOfHealth);
        }
        if (timeToShowLeft < 0)
        {
            HideSlider();
        }
    }

    public void Init(float _initialHealth, Callbacks.DeadCallback _destroyed)
    {
        // Resets both values to full and clears the destroyed flag, so the component can start a
        // new life; the slider starts hidden with its timer idle.
        InitialHealtAmount = _initialHealth;
        WantedHealtAmount = InitialHealtAmount;
        CurrentHealtAmount = InitialHealtAmount;
        destroyed = false;
        DestroyedEvent = _destroyed;
        if (slider != null)
        {
            slider.minValue = 0;
            slider.maxValue = InitialHealtAmount;
            slider.value = InitialHealtAmount;
        }
        timeToShowLeft = -1;
        HideSlider();
    }

    public void ShowSlider()
    {
        if (neverShow) return;
        if (slider == null)
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no slider set for health component", gameObject.name);
            return;
        }
        slider.gameObject.SetActive(true);
    }

    public void HideSliderForever()
    {
        neverShow = true;
        HideSlider();
    }

    public void HideSlider()
    {
        if (slider == null)
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no slider set for health component", gameObject.name);
            return;
        }
        slider.gameObject.SetActive(false);
    }

    public void Disable()
    {
        HideSlider();
        this.enabled = false;
    }

    public void ReceiveDamage(float damage, bool critical, BaseActor attacker, DeadReason reason)
    {
        if (destroyed) return;
        // The damage is a signed delta added to the target: 100 with -30 gives 70, and healing
        // beyond the maximum is clamped to InitialHealtAmount.
        WantedHealtAmount = Mathf.Min(WantedHealtAmount + damage, InitialHealtAmount);
        // The extra <= 0 check lets a change that keeps the same whole number still trigger death;
        // for example, 0.4 falling to -0.2 truncates to 0 both times.
        if ((int)WantedHealtAmount != (int)CurrentHealtAmount || WantedHealtAmount <= 0)
        {
            ApplyHealthChageEffect(damage, reason);
            if (healthChangedEvent != null)
            {
                // Listeners get the remaining fraction of the maximum, so 70 of 100 gives 0.7.
                healthChangedEvent(WantedHealtAmount / InitialHealtAmount, critical, damage, attacker);
            }
        }
    }

    void ApplyHealthChageEffect(float damage, DeadReason reason)
    {
        if (GameManager.Instance != null)
        {
            // Changes inside ±0.01 show no animation, but the death check below still runs.
            if (damage > 0.01f)
            {
                ShowInfualnce(GameManager.Instance.increaseHealthAnimation);
            }
            else if (damage < -0.01f)
            {
                ShowInfualnce(GameManager.Instance.decreaseHealthAnimation);
                if (hitSound != null)
                {
                    SoundsPlayer.Instance.PlaySound(hitSound);
                }
            }
        }
        if (WantedHealtAmount <= 0)
        {
            destroyed = true;
            if (DestroyedEvent != null)
            {
                DestroyedEvent(reason);
            }
            HideSlider();
        }
    }

    public void ShowInfualnce(List<Sprite> _showImageQueue)
    {
        if (effectImmage == null) return;

        if (imageShowerCoroutine != null)
        {
            // A running sequence is cut short, so only the latest animation plays.
            StopCoroutine(imageShowerCoroutine);
        }
        imageShowerCoroutine = StartCoroutine(EShowQueue(_showImageQueue));
    }

    IEnumerator EShowQueue(List<Sprite> _showImageQueue)
    {
        effectImmage.gameObject.SetActive(true);

        foreach (var step in _showImageQueue)
        {
            effectImmage.overrideSprite = step;
            // Each sprite shows for 0.1 s, so five frames take half a second before the image is
            // hidden.
            yield return new WaitForSeconds(0.1f);
        }
        effectImmage.overrideSprite = null;
        effectImmage.gameObject.SetActive(false);
        imageShowerCoroutine = null;
    }

    void OnModelUpdated(ActorModel newModel)
    {
        UpdateHealth(newModel.CurrentHealth, newModel.MaxHealth);
    }

    void Update()
    {
        if (slider == null)
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no slider set for health component", gameObject.name);
            return;
        }

        if (neverShow)
        {
            return;
        }

        // At full health the slider shows only while the timer runs; when damaged it stays
        // visible.
        if (!Damaged)
        {
            if (timeToShowLeft > 0)
            {
                timeToShowLeft -= Time.deltaTime;
                if (timeToShowLeft > 0)
                {
                    if (!slider.gameObject.activeInHierarchy)
                    {
                        ShowSlider();
                    }
                }
                else
                {
                    HideSlider();
                    timeToShowLeft = -1;
                }
            }
        }
        else
        {
            if (!slider.gameObject.activeInHierarchy)
            {
                ShowSlider();
            }
        }

        // Easing stops once the whole numbers match, so the displayed value may keep a fraction; a
        // target of 60 and a displayed 60.3 stay as they are.
        if ((int)WantedHealtAmount == (int)CurrentHealtAmount)
        {
            return;
        }
        // Each frame closes deltaTime * 20 of the gap, so at 0.02 s a displayed 100 moving toward
        // 60 becomes 84. If a step makes no change, the value snaps to the target so it cannot
        // stall.
        var nextHealthAmount = Mathf.Lerp(CurrentHealtAmount, WantedHealtAmount, Time.deltaTime * 20);
        CurrentHealtAmount = nextHealthAmount == CurrentHealtAmount ? WantedHealtAmount : nextHealthAmount;
    }
}
