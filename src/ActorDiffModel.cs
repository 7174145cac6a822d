/*
 * Compares the stats of an actor's previous and current level and builds localized, signed text
 * lines for each stat that changed. The constructor works out every difference once and sets a
 * flag per stat. Each Text property returns an empty string unless its flag is set. Otherwise it
 * joins a localized label with a value from GetParamWithSign, which rounds and adds the sign. The
 * object does not track later changes to either model, because only the numbers are kept.
 */
using System;
using Scripts.Core.Types;

public class ActorDiffModel
{
    private const string SIGN_PLUS = "+";
    private const string SIGN_FORMAT = "{0}{1}";
    /// <summary>
    /// Places the signed value before the label, for example "+5 HP". GetSimpleFormat passes the
    /// label as the first argument and the value as the second.
    /// </summary>
    private const string SIMPLE_FORMAT = "{1} {0}";
    /// <summary>
    /// Same as SIMPLE_FORMAT but with a percent sign after the value, for example "+3% Defense".
    /// </summary>
    private const string PERCENT_FORMAT = "{1}% {0}";
    /// <summary>
    /// Puts the localized heading on one line and the ability name on the next.
    /// </summary>
    private const string ABILITY_FORMAT = "{0}:\n {1}";

    private float hpDiff;
    private bool hasHPDiff;

    private float damageDiff;
    private bool hasDamageDiff;
    /// <summary>
    /// Set only when damage changed. It picks the heal label instead of the damage label.
    /// </summary>
    private bool isHealer;

    private float splashDamageDiff;
    private bool hasSplashDamageDiff;

    private float attackSpeedDiff;
    private bool hasAttackSpeedDiff;

    private float speedDiff;
    private bool hasSpeedDiff;

    private float rangeDiff;
    private bool hasRangeDiff;

    private float critDamageChanceDiff;
    private bool hasCritDamageChanceDiff;

    private float defenseDiff;
    private bool hasDefenseDiff;

    private int abilityDiffId;
    private bool hasAbilityDiff;

    private float deathTimerPercentDiff;
    private bool hasDeathTimerPercentDiff;

    public ActorDiffModel(ActorModel _prevActorLevel, ActorModel _currentActorLevel)
    {
        // A signed difference in MaxHealth. Current health is not compared.
        hpDiff = _currentActorLevel.MaxHealth - _prevActorLevel.MaxHealth;
        if (Math.Abs(hpDiff) > 0)
        {
            hasHPDiff = true;
        }

        // The absolute value, so the text always shows "+". Damage -10 to -15 gives "+5", and so
        // does -15 to -10.
        damageDiff = Math.Abs(_currentActorLevel.Damage - _prevActorLevel.Damage);
        if (damageDiff > 0)
        {
            isHealer = _currentActorLevel.isHealler;
            hasDamageDiff = true;
        }

        // Stored with its sign, but SplashDamageDiffText flips it. Splash -10 to -15 gives -5 here
        // and is shown as "+5".
        splashDamageDiff = _currentActorLevel.SplashDamage - _prevActorLevel.SplashDamage;

        if (Math.Abs(splashDamageDiff) > 0)
        {
            hasSplashDamageDiff = true;
        }

        // The raw change in DelayInSec, not flipped. A delay going from 0.5 to 0.4 is shown as
        // "-0.1".
        attackSpeedDiff = _currentActorLevel.DelayInSec - _prevActorLevel.DelayInSec;
        if (Math.Abs(attackSpeedDiff) > 0)
        {
            hasAttackSpeedDiff = true;
        }
        speedDiff = _currentActorLevel.Speed - _prevActorLevel.Speed;
        if (Math.Abs(speedDiff) > 0)
        {
            hasSpeedDiff = true;
        }

        rangeDiff = _currentActorLevel.AttackDistance - _prevActorLevel.AttackDistance;
        if (Math.Abs(rangeDiff) > 0)
        {
            hasRangeDiff = true;
        }

        critDamageChanceDiff = _currentActorLevel.CriticalChancePercent - _prevActorLevel.CriticalChancePercent;
        if (Math.Abs(critDamageChanceDiff) > 0)
        {
            hasCritDamageChanceDiff = true;
        }

        defenseDiff = _currentActorLevel.DefensePercent - _prevActorLevel.DefensePercent;
        if (Math.Abs(defenseDiff) > 0)
        {
            hasDefenseDiff = true;
        }

        // Reported only when the actor gains an ability for the first time: previous id 0 or
        // below, current id above 0. Changing from one ability to another is not reported.
        if (_currentActorLevel.AbilityNameId > 0 && _prevActorLevel.AbilityNameId <= 0)
        {
            abilityDiffId = _currentActorLevel.AbilityNameId;
            hasAbilityDiff = true;
        }

        // Shown only when the death timer gets shorter. The value is minus the reduction as a
        // percent of the old timer, so 3600 down to 1800 gives -50. The check for zero avoids
        // dividing by zero.
        float deathTimerDiff = _prevActorLevel.DeathInSeconds - _currentActorLevel.DeathInSeconds;
        if (deathTimerDiff > 0 && _prevActorLevel.DeathInSeconds != 0)
        {
            deathTimerPercentDiff = -UnityEngine.Mathf.Round(100 * deathTimerDiff / _prevActorLevel.DeathInSeconds);
            hasDeathTimerPercentDiff = true;
        }
    }

    public bool HasHPDiff
    {
        get
        {
            return hasHPDiff;
        }
    }

    public string HPDiffText
    {
        get
        {
            if (HasHPDiff)
            {
                return GetSimpleFormat(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_HP), GetParamWithSign(hpDiff));
            }
            return string.Empty;
        }
    }

    public bool HasDamageDiff
    {
        get
        {
            return hasDamageDiff;
        }
    }

    public string DamageDiffText
    {
        get
        {
            if (HasDamageDiff)
            {
                string localizationKey = LocalizationProvider.GetString(isHealer ? StringKey.DETAIL_INFO_PARAM_HEAL : StringKey.DETAIL_INFO_PARAM_DAMAGE);
                return GetSimpleFormat(localizationKey, GetParamWithSign(damageDiff));
            }
            return string.Empty;
        }
    }

    public bool HasSplashDamageDiff
    {
        get
        {
            return hasSplashDamageDiff;
        }
    }

    public string SplashDamageDiffText
    {
        get
        {
            if (HasSplashDamageDiff)
            {
                return GetSimpleFormat(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_SPLASH_DAMAGE), GetParamWithSign(-splashDamageDiff));
            }
            return string.Empty;
        }
    }

    public bool HasAttackSpeedDiff
    {
        get
        {
            return hasAttackSpeedDiff;
        }
    }

    public string AttackSpeedDiffText
    {
        get
        {
            if (HasAttackSpeedDiff)
            {
                return GetSimpleFormat(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_ATTACK_SPEED), GetParamWithSign(attackSpeedDiff));
            }
            return string.Empty;
        }
    }

    public bool HasSpeedDiff
    {
        get
        {
            return hasSpeedDiff;
        }
    }

    public string SpeedDiffText
    {
        get
        {
            if (HasSpeedDiff)
            {
                return GetSimpleFormat(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_SPEED), GetParamWithSign(speedDiff));
            }
            return string.Empty;
        }
    }

    public bool HasRangeDiff
    {
        get
        {
            return hasRangeDiff;
        }
    }

    public string RangeDiffText
    {
        get
        {
            if (HasRangeDiff)
            {
                return GetSimpleFormat(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_RANGE), GetParamWithSign(rangeDiff));
            }
            return string.Empty;
        }
    }

    public bool HasCritDamageChanceDiff
    {
        get
        {
            return hasCritDamageChanceDiff;
        }
    }

    public string CritDamageChanceDiffText
    {
        get
        {
            if (HasCritDamageChanceDiff)
            {
                return GetPercentFormat(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_CRITICAL_CHANCE), GetParamWithSign(critDamageChanceDiff));
            }
            return string.Empty;
        }
    }

    public bool HasDefenseDiff
    {
        get
        {
            return hasDefenseDiff;
        }
    }

    public string DefenseDiffText
    {
        get
        {
            if (HasDefenseDiff)
            {
                return GetPercentFormat(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_DEFENSE), GetParamWithSign(defenseDiff));
            }
            return string.Empty;
        }
    }

    public bool HasAbilityDiff
    {
        get
        {
            return hasAbilityDiff;
        }
    }

    public string AbilityDiffText
    {
        get
        {
            if (HasAbilityDiff)
            {
                // A missing ability gives an empty line instead of throwing when .Name is read.
                AbilityModel ability = Singleton<SettingsProvider>.Instance.Abilities.GetAbilityById(abilityDiffId);
                if (ability == null)
                {
                    return string.Empty;
                }
                // Looks the ability up again by the same id rather than reusing the result above.
                string abilityName = Singleton<SettingsProvider>.Instance.Abilities.GetAbilityById(abilityDiffId).Name;
                return GetAbilityFormat(LocalizationProvider.GetString(StringKey.DETAIL_INFO_ABILITY), abilityName);
            }
            return string.Empty;
        }
    }

    public bool HasDeathTimerPercentDiff
    {
        get
        {
            return hasDeathTimerPercentDiff;
        }
    }

    public string DeathTimerPercentDiffText
    {
        get
        {
            if (HasDeathTimerPercentDiff)
            {
                // The localized string is itself the format pattern, and the signed percent fills
                // its {0}. For example, -50 becomes "-50".
                return string.Format(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_DEATH_TIME_DIFF), GetParamWithSign(deathTimerPercentDiff));
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// The parameter names are swapped against what they hold. The first argument is the label and
    /// goes to {0}, and the second is the signed value and goes to {1}.
    /// </summary>
    private string GetSimpleFormat(string paramValue, string paramLocalization)
    {
        return string.Format(SIMPLE_FORMAT, paramValue, paramLocalization);
    }

    private string GetPercentFormat(string paramValue, string paramLocalization)
    {
        return string.Format(PERCENT_FORMAT, paramValue, paramLocalization);
    }

    private string GetAbilityFormat(string paramValue, string paramLocalization)
    {
        return string.Format(ABILITY_FORMAT, paramValue, paramLocalization);
    }

    /// <summary>
    /// Rounds to two decimals before formatting, so 2.346 becomes "+2.35". Negative values keep
    /// their own minus and get no added sign. Zero and positive values get "+" unless _showPlus is
    /// false.
    /// </summary>
    private string GetParamWithSign(float _param, bool _showPlus = true)
    {
        _param = (float)Math.Round(_param, 2);
        if (_param < 0)
        {
            return string.Format(SIGN_FORMAT, string.Empty, _param);
        }
        if (_showPlus)
        {
            return string.Format(SIGN_FORMAT, SIGN_PLUS, _param);
        }
        return _param.ToString();
    }
}
