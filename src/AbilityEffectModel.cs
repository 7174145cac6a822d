/*
 * Defines one stat change for an ActorModel, applied in place by adding to, multiplying or
 * replacing a field, and gives a short signed text for its size. ApplyEffectToModel picks the
 * target field from CoeficientType, scales coeficient by a modifier and passes both to
 * ApplyEffectAccordingType, which does the add, multiply or set. ApplyEffectToModelSqaudBonus
 * works the same way, except that for multiply effects it scales only the part of the factor above
 * 1. Health results are capped at MaxHealth, defence is clamped to 0–100, and the sprite types
 * copy valueToSet into atlas ids. Priority and TimeBeenAdded are the keys ActorModelCoeficients
 * sorts effects by before they are applied.
 */
using UnityEngine;

[System.Serializable]
public class AbilityEffectModel
{
    /// <summary>
    /// Picks which ActorModel field the apply methods change, through their switch.
    /// </summary>
    public ActorModelCoeficientsType CoeficientType;
    /// <summary>
    /// Picks how coeficient is combined with the field: added, multiplied or set.
    /// </summary>
    public ActorModelCoeficientsApplpayerType ApplyerType;
    /// <summary>
    /// The amount of the effect. For Multyply, values above 1 raise the stat and values below 1
    /// lower it.
    /// </summary>
    public float coeficient;
    /// <summary>
    /// Read only by the HeadSpriteImage and BodySpriteImage cases, which copy it into an atlas id
    /// whatever ApplyerType is.
    /// </summary>
    public string valueToSet;
    public float EffectDurationInSeconds;

    /// <summary>
    /// First sort key in ActorModelCoeficients.SortEffects. Lower values come first in the list and
    /// so are applied first.
    /// </summary>
    public int Priority;
    /// <summary>
    /// Tie-breaker when Priority is equal. The MinValue default sorts an effect with no stored time
    /// ahead of any effect that has a time set.
    /// </summary>
    public System.DateTime TimeBeenAdded = System.DateTime.MinValue;

    public AbilityEffectModel()
    { }

    /// <returns>formatted string.</returns>
    public string DescriptionForEffect(float coeficientModifier = 1)
    {
        // The text depends only on ApplyerType and coeficient, and CoeficientType matters only for
        // Multyply values at or below 1. An unknown ApplyerType gives an empty string.
        switch (ApplyerType)
        {
            case ActorModelCoeficientsApplpayerType.Add:
                // Add shows the rounded scaled amount, so coeficient 5 with modifier 2 gives "
                // +10".
                return string.Format(" +{0}", Mathf.RoundToInt(coeficient * coeficientModifier));
            case ActorModelCoeficientsApplpayerType.Multyply:
                // Factors above 1 are shown as a percent gain, so 1.25 with modifier 1 gives "
                // +25%".
                if (coeficient > 1f)
                {
                    return string.Format(" +{0}%", Mathf.RoundToInt((coeficient - 1) * coeficientModifier * 100));
                }
                else
                {
                    // A factor below 1 on AttackDelay shortens the delay, so it is shown as a
                    // gain: 0.8 gives " +20%". For any other type, 0.8 gives " -20%".
                    if (CoeficientType == ActorModelCoeficientsType.AttackDelay)
                    {
                        // rise fire rate
                        return string.Format(" +{0}%", Mathf.RoundToInt((1f - coeficient) * coeficientModifier * 100));
                    }
                    else
                    {
                        return string.Format(" -{0}%", Mathf.RoundToInt((1f - coeficient) * coeficientModifier * 100));
                    }
                }
            case ActorModelCoeficientsApplpayerType.SetValue:
                // SetValue shows the target value itself, with no sign.
                return string.Format(" {0}", Mathf.RoundToInt(coeficient * coeficientModifier));
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// For Multyply effects the modifier scales only the distance from 1. Coeficient 1.5 with
    /// modifier 0.5 multiplies by 1.25, and modifier 0 multiplies by 1, which leaves the stat
    /// unchanged. ApplyEffectToModel would multiply by 0.75 in the first case and by 0 in the
    /// second. Add and SetValue effects get the plain scaling of ApplyEffectToModel.
    /// </summary>
    public virtual ActorModel ApplyEffectToModelSqaudBonus(ActorModel _modelToApply, float coeficientModifier = 1f)
    {
        if (ApplyerType != ActorModelCoeficientsApplpayerType.Multyply)
        {
            return ApplyEffectToModel(_modelToApply, coeficientModifier);
        }
        switch (CoeficientType)
        {
            case ActorModelCoeficientsType.AttackDamage:
                ApplyEffectAccordingType(ref _modelToApply.Damage, 1f + (coeficient - 1f) * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackDelay:
                ApplyEffectAccordingType(ref _modelToApply.DelayInSec, 1f + (coeficient - 1f) * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackDistance:
                ApplyEffectAccordingType(ref _modelToApply.AttackDistance, 1f + (coeficient - 1f) * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackAngle:
                ApplyEffectAccordingType(ref _modelToApply.AttackAngle, 1f + (coeficient - 1f) * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackAngleOffset:
                ApplyEffectAccordingType(ref _modelToApply.AttackAngleOffset, 1f + (coeficient - 1f) * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.CriticalChancePercent:
                ApplyEffectAccordingType(ref _modelToApply.CriticalChancePercent, 1f + (coeficient - 1f) * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.Speed:
                ApplyEffectAccordingType(ref _modelToApply.Speed, 1f + (coeficient - 1f) * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.CurrentHealth:
                ApplyEffectAccordingType(ref _modelToApply.CurrentHealth, 1f + (coeficient - 1f) * coeficientModifier, ApplyerType);
                // Healing can't push current health above the maximum. There is no lower bound
                // here.
                if (_modelToApply.CurrentHealth > _modelToApply.MaxHealth)
                {
                    _modelToApply.CurrentHealth = _modelToApply.MaxHealth;
                }
                break;
            case ActorModelCoeficientsType.MaxHealth:
                // Current health is rescaled by the same ratio as the maximum, so the health
                // percent stays the same. For example, max 100 to 150 turns current 80 into 120.
                // The cap then handles any rounding above the new maximum.
                float oldMaxHp = _modelToApply.MaxHealth;
                ApplyEffectAccordingType(ref _modelToApply.MaxHealth, 1f + (coeficient - 1f) * coeficientModifier, ApplyerType);
                _modelToApply.CurrentHealth *= (_modelToApply.MaxHealth / oldMaxHp);
                if (_modelToApply.CurrentHealth > _modelToApply.MaxHealth)
                {
                    _modelToApply.CurrentHealth = _modelToApply.MaxHealth;
                }
                break;
            case ActorModelCoeficientsType.Defence:
                ApplyEffectAccordingType(ref _modelToApply.DefensePercent, 1f + (coeficient - 1f) * coeficientModifier, ApplyerType);
                // Keeps defence a valid percentage whatever the factor or amount.
                _modelToApply.DefensePercent = Mathf.Clamp(_modelToApply.DefensePercent, 0f, 100f);
                break;
            // The sprite cases ignore coeficient and ApplyerType. Clearing the palette swap id
            // makes ActorModel fall back to the atlas's 000 palette.
            case ActorModelCoeficientsType.HeadSpriteImage:
                _modelToApply.HeadAtlasId = valueToSet;
                _modelToApply.HeadAtlasPaletteSwapId = string.Empty;
                break;
            case ActorModelCoeficientsType.BodySpriteImage:
                _modelToApply.BodyAtlasId = valueToSet;
                _modelToApply.BodyAtlasPaletteSwapId = string.Empty;
                break;
            case ActorModelCoeficientsType.Transparency:
                // Transparency and AbilitiesEnabled use the raw coeficient, so coeficientModifier
                // has no effect on them.
                ApplyEffectAccordingType(ref _modelToApply.Transparency, coeficient, ApplyerType);
                break;
            case ActorModelCoeficientsType.AbilitiesEnabled:
                ApplyEffectAccordingType(ref _modelToApply.AbilityEnabled, coeficient, ApplyerType);
                break;
            default:
                // Unhandled types leave the model unchanged and only log a warning.
                Debug.LogWarningFormat("apply not set coeficient type = {0}", CoeficientType);
                break;
        }

        // Returns the same instance it was given, changed in place. Callers that need the original
        // must copy it first, as ActorModel's * operator does.
        return _modelToApply;
    }

    /// <summary>
    /// Scales the whole coeficient by the modifier for every ApplyerType. Add 10 with modifier 2
    /// adds 20, and Multyply 1.2 with modifier 2 multiplies by 2.4. The steps after each change
    /// match ApplyEffectToModelSqaudBonus.
    /// </summary>
    public virtual ActorModel ApplyEffectToModel(ActorModel _modelToApply, float coeficientModifier = 1f)
    {
        switch (CoeficientType)
        {
            case ActorModelCoeficientsType.AttackDamage:
                ApplyEffectAccordingType(ref _modelToApply.Damage, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackDelay:
                ApplyEffectAccordingType(ref _modelToApply.DelayInSec, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackDistance:
                ApplyEffectAccordingType(ref _modelToApply.AttackDistance, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackAngle:
                ApplyEffectAccordingType(ref _modelToApply.AttackAngle, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackAngleOffset:
                ApplyEffectAccordingType(ref _modelToApply.AttackAngleOffset, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.CriticalChancePercent:
                ApplyEffectAccordingType(ref _modelToApply.CriticalChancePercent, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.Speed:
                ApplyEffectAccordingType(ref _modelToApply.Speed, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.CurrentHealth:
                // Same cap as in the squad bonus path: current health never ends above MaxHealth
                // after this case.
                ApplyEffectAccordingType(ref _modelToApply.CurrentHealth, coeficient * coeficientModifier, ApplyerType);
                if (_modelToApply.CurrentHealth > _modelToApply.MaxHealth)
                {
                    _modelToApply.CurrentHealth = _modelToApply.MaxHealth;
                }
                break;
            case ActorModelCoeficientsType.MaxHealth:
                // Kept before the change so the ratio new/old can rescale current health.
                float oldMaxHp = _modelToApply.MaxHealth;
                ApplyEffectAccordingType(ref _modelToApply.MaxHealth, coeficient * coeficientModifier, ApplyerType);
                _modelToApply.CurrentHealth *= (_modelToApply.MaxHealth / oldMaxHp);
                if (_modelToApply.CurrentHealth > _modelToApply.MaxHealth)
                {
                    _modelToApply.CurrentHealth = _modelToApply.MaxHealth;
                }
                break;
            case ActorModelCoeficientsType.Defence:
                ApplyEffectAccordingType(ref _modelToApply.DefensePercent, coeficient * coeficientModifier, ApplyerType);
                _modelToApply.DefensePercent = Mathf.Clamp(_modelToApply.DefensePercent, 0f, 100f);
                break;
            case ActorModelCoeficientsType.HeadSpriteImage:
                _modelToApply.HeadAtlasId = valueToSet;
                _modelToApply.HeadAtlasPaletteSwapId = string.Empty;
                break;
            case ActorModelCoeficientsType.BodySpriteImage:
                _modelToApply.BodyAtlasId = valueToSet;
                _modelToApply.BodyAtlasPaletteSwapId = string.Empty;
                break;
            case ActorModelCoeficientsType.Transparency:
                // The modifier is not applied here, the same as in the squad bonus path.
                ApplyEffectAccordingType(ref _modelToApply.Transparency, coeficient, ApplyerType);
                break;
            case ActorModelCoeficientsType.AbilitiesEnabled:
                ApplyEffectAccordingType(ref _modelToApply.AbilityEnabled, coeficient, ApplyerType);
                break;
            default:
                Debug.LogWarningFormat("apply not set coeficient type = {0}", CoeficientType);
                break;
        }

        return _modelToApply;
    }

    /// <summary>
    /// Writes through ref straight into the ActorModel field. Add turns 100 with 10 into 110,
    /// Multyply turns 100 with 1.5 into 150, SetValue makes it 7 whatever it was, and any other
    /// type leaves the value as it is.
    /// </summary>
    private void ApplyEffectAccordingType(ref float _valueToUpdate, float _coeficientToApply, ActorModelCoeficientsApplpayerType _type)
    {
        switch (_type)
        {
            case ActorModelCoeficientsApplpayerType.Add:
                _valueToUpdate += _coeficientToApply;
                break;
            case ActorModelCoeficientsApplpayerType.Multyply:
                _valueToUpdate *= _coeficientToApply;
                break;
            case ActorModelCoeficientsApplpayerType.SetValue:
                _valueToUpdate = _coeficientToApply;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The string overload writes only for SetValue. Any other ApplyerType returns without changing
    /// the value.
    /// </summary>
    private void ApplyEffectAccordingType(ref string _valueToUpdate, string value, ActorModelCoeficientsApplpayerType _type)
    {
        if (_type != ActorModelCoeficientsApplpayerType.SetValue)
        {
            return;
        }
        _valueToUpdate = value;
    }

    /// <summary>
    /// Empty in this class. Subclasses can override it to react when the effect ends.
    /// </summary>
    public virtual void EffectRemoved()
    {
    }
}
