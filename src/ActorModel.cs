/*
 * Holds the stats, appearance and display helpers for one actor at one level. The sprite
 * properties load atlases and palette-swap sprites through ResourcesManager and fall back to the
 * atlas's 000 palette when a lookup fails. Operator * copies the model, then applies every effect
 * from an ActorModelCoeficients list in that list's sorted order, so the source model is left
 * unchanged. Operator + instead changes and returns the model it is given. Copy is a shallow
 * MemberwiseClone, so copies share reference fields such as Tags and collectionList.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ActorModel : ICloneable
{
    public string BodyAtlasId;
    public string Job;
    public string HeadAtlasId;
    public string BodyAtlasPaletteSwapId; 
    public string HeadAtlasPaletteSwapId; 
    public float CurrentHealth = 100;
    public float MaxHealth = 100;
    public float AttackDistance = 200;
    public float AttackAngle = 30;
    public float AttackAngleOffset = 0.0f;
    public float CriticalChancePercent = 0f;

    public float DefensePercent = 0f; // % of reduction income damage: 0 = no reduction, 100 = 100% reduction
    public float DelayInSec = 0.5f;
    public float Damage = -10;
    public float SplashDamage = -10;
    public float SplashRange = 100;
    public float Speed = 1.2f;
    public float ImpactDamage = -50;
    public int AttackNameId = 1;
    /// <summary>
    /// ActorDiffModel reads this to report, as a percent, how much shorter the timer got between
    /// levels.
    /// </summary>
    public int DeathInSeconds = 3600;
    public int heallerAbilityId = -1;
    public int AbilityNameId = -1;
    public float AbilityDelay = 1;


    public bool isHealler = false;

    public AttackGroupId groupAttackId = AttackGroupId.Enemies;
    public AttackGroupId groupDamageId = AttackGroupId.Enemies;

    public string ID;
    public int Level;
    public Cash UpgradePrice;
    public string[] Tags;
    public Cash SellPrice;

    /// <summary>
    /// Only membership counts in GetCategoryName. The order of Tags decides which category is
    /// returned, not the order here.
    /// </summary>
    private readonly string[] CATEGORY_TAGS = new string[] { "Melee", "Ranged", "Buff" };
    private const string CATEGORY_MELEE = "Melee";
    private const string CATEGORY_RANGED = "Ranged";
    private const string CATEGORY_BUFF = "Buff";

    public ActorRarity Rarity;
    public bool IsBoss;
    public int DuplicatesAmountRequired = 1;
    public int PowerLevel = 1;

    public float Transparency = 1.0f;
    public float AbilityEnabled = 1.0f;

    private List<CharacterCollectionModel> collectionList;

    /// <summary>
    /// Both constructors create the list and SellPrice, so CollectionList and SellPrice are not
    /// null for models built in code.
    /// </summary>
    public ActorModel()
    {
        collectionList = new List<CharacterCollectionModel>();
        SellPrice = new Cash();
    }

    public ActorModel(string id, int level)
        : this()
    {
        ID = id;
        Level = level;
        // This constructor sets the attack group to None, while the field default is Enemies.
        groupAttackId = AttackGroupId.None;
    }

    public Sprite AnimationAtlasBody
    {
        get
        {
            return ResourcesManager.GetActorsAtlas(BodyAtlasId);
        }
    }

    public Sprite AnimationAtlasHead
    {
        get
        {
            return ResourcesManager.GetActorsAtlas(HeadAtlasId);
        }
    }

    public Sprite AtlasBodyPaletSwap
    {
        get
        {

            // An empty id goes straight to "{atlas}_palette000". Otherwise the name is built from
            // both parts, so atlas "hero" with id "002" becomes "hero_palette002", and a lookup
            // that fails logs a warning and falls back to 000.
            if (string.Empty.Equals(BodyAtlasPaletteSwapId))
            {
                return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", BodyAtlasId));
            }

            var returnValue = ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette{1}", BodyAtlasId, BodyAtlasPaletteSwapId));
            if (returnValue == null)
            {
                Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no such palette for actor BODY: ", BodyAtlasId, " palette id =", BodyAtlasPaletteSwapId);
                return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", BodyAtlasId));
            }
            return returnValue;
        }
    }

    public Sprite AtlasDisabledBodyPaletSwap
    {
        get
        {
            // The disabled look always uses palette 999 and falls back to 000 if that sprite is
            // missing.
            var returnValue = ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette999", BodyAtlasId));
            if (returnValue == null)
            {
                Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no such palette for actor DISABLED BODY: ", BodyAtlasId, " palette id =", BodyAtlasPaletteSwapId);
                return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", BodyAtlasId));
            }
            return returnValue;
        }
    }

    public Sprite AtlasHeadPaletSwap
    {
        get
        {

            // The same lookup and fallback as the body palette, using the head atlas id.
            if (string.Empty.Equals(HeadAtlasPaletteSwapId))
            {
                return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", HeadAtlasId));
            }
            var returnValue = ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette{1}", HeadAtlasId, HeadAtlasPaletteSwapId));
            if (returnValue == null)
            {
                Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no such palette for actor HEAD: ", HeadAtlasId, " palette id =", HeadAtlasPaletteSwapId);
                return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", HeadAtlasId));
            }
            return returnValue;
        }
    }

    public Sprite AtlasDisabledHeadPaletSwap
    {
        get
        {
            var returnValue = ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette999", HeadAtlasId));
            if (returnValue == null)
            {
                Logger.Log(LogMode.Warning, LoggerLogType.Settings, "no such palette for actor DISABLED HEAD: ", HeadAtlasId, " palette id =", HeadAtlasPaletteSwapId);
                return ResourcesManager.GetActorPaletsSwaps(string.Format("{0}_palette000", HeadAtlasId));
            }
            return returnValue;
        }
    }

    public List<CharacterCollectionModel> CollectionList
    {
        get
        {
            return collectionList;
        }
    }

    public ActorModel CopyInitial()
    {
        // Gets a fresh copy of the settings template for this ID and Level. This drops every
        // effect applied to this instance.
        return Scripts.Core.Types.Singleton<SettingsProvider>.Instance.Actors.GetActorModelByIdAndLevel(ID, Level).Copy();
    }

    public ActorModel Copy()
    {
        return (ActorModel)this.Clone();
    }

    public object Clone()
    {
        // A shallow copy. Value fields are copied, while arrays, lists and other references still
        // point to the same objects.
        return this.MemberwiseClone();
    }

    public static ActorModel operator *(ActorModel _modelToUpdate, ActorModelCoeficients _coeficients)
    {
        // Effects change resultModel in place. Copying first keeps _modelToUpdate as it was.
        ActorModel resultModel = _modelToUpdate.Copy();// apply coeficients to original model to get actor params
        if (_coeficients == null)
        {
            Logger.LogWarning("empty coeficients to update");
            return resultModel;
        }

        // Order matters because each effect works on the result of the one before it. With
        // MaxHealth 100, Add 10 then Multyply 2 gives 220, while the reverse order gives 210. Each
        // effect is applied with modifier 1.
        foreach (AbilityEffectModel item in _coeficients.ApplyedEffects)
        {
            item.ApplyEffectToModel(resultModel);
        }

        return resultModel;
    }

    public static ActorModel operator +(ActorModel _modelToUpdate, AbilityEffectModel _abilityEffect)
    {
        // No copy is made: the left operand itself is changed and returned.
        return _abilityEffect.ApplyEffectToModel(_modelToUpdate);
    }

    public string GetName()
    {
        
        // The localization key is ACTOR_NAME_ followed by the ID.
        return LocalizationProvider.GetString(StringKey.ACTOR_NAME_.ToString() + ID);
    }

    /// <returns>Localized actor job name.</returns>
    public string GetJobName()
    {
       return LocalizationProvider.GetString(StringKey.JOB_NAME_.ToString() + Job);
    }

    public string GetCategoryName()
    {
        // Returns the localized category of the first tag in Tags that is Melee, Ranged or Buff.
        // With no match it returns an empty string. A null Tags array throws, because foreach runs
        // over it.
        foreach (string tag in Tags)
        {
            for (int i = 0; i < CATEGORY_TAGS.Length; i++)
            {
                if (CATEGORY_TAGS[i].Equals(tag))
                {
                    return LocalizationProvider.GetString(StringKey.ACTOR_CATEGORY_.ToString() + tag);
                }
            }
        }

        return string.Empty;
    }

    public void AddCharacterCollectionModel(CharacterCollectionModel _characterCollectionModel)
    {
        collectionList.Add(_characterCollectionModel);
    }

    public static string GetRarityText(ActorRarity rarity)
    {
        // LowKey, Boujee and GOAT map to RARITY_1, RARITY_2 and RARITY_3. Every other value,
        // including any added later, shows RARITY_0.
        switch (rarity)
        {
            case ActorRarity.LowKey:
                return LocalizationProvider.GetString(StringKey.RARITY_1);
            case ActorRarity.Boujee:
                return LocalizationProvider.GetString(StringKey.RARITY_2);
            case ActorRarity.GOAT:
                return LocalizationProvider.GetString(StringKey.RARITY_3);
            default:
                return LocalizationProvider.GetString(StringKey.RARITY_0);
        }
    }

}
