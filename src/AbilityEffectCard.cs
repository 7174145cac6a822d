/*
 * Shows one timed ability effect as a card. Init labels it with the coefficient type and sizes the
 * slider to the effect duration. Update then drains the slider each frame and destroys the card's
 * GameObject once less than 0.1 seconds remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityEffectCard : MonoBehaviour
{
    [SerializeField] private Image background;
    [SerializeField] private Slider cooldown;
    [SerializeField] private TMPro.TextMeshProUGUI description;
    
    private AbilityEffectModel model;

    private float timeLeft;

    public void Init(AbilityEffectModel modelToSet)
    {
        this.model = modelToSet;
        this.description.text = model.CoeficientType.ToString();
        this.timeLeft = this.model.EffectDurationInSeconds;
        this.cooldown.minValue = 0;
        this.cooldown.maxValue = this.model.EffectDurationInSeconds;
        // With a negative duration the card stays: Update is switched off and the slider shows
        // empty on a 0 to 1 range.
        if (this.timeLeft < 0)
        {
            this.enabled = false;
            this.cooldown.maxValue = 1f;
            this.cooldown.value = 0f;
        }
    }

    private void Update()
    {
        if(this.timeLeft > 0)
        {
            this.timeLeft -= Time.deltaTime;
            this.cooldown.value = timeLeft;
            // The card goes slightly before zero, e.g. a 5-second effect is removed after about
            // 4.9 seconds.
            if(this.timeLeft < 0.1f)
            {
                this.SelfDestroy();
            }
        }
    }

    public void SelfDestroy()
    {
        Destroy(this.gameObject);
    }
}
