/*
 * Each getter joins a fixed folder prefix with the caller's key and makes one Resources.Load call,
 * and nothing is cached here, so each call asks Resources again. The rarity helpers use an
 * ActorRarity's int value directly, either as an index into RarityColors or as a sprite-name
 * suffix, so both depend on the enum's order. The getters are independent, so no call order is
 * required.
 */
using UnityEngine;

/// <summary>
/// Loads the game's art and prefabs from Resources by key. A prefab is loaded through the
/// component its callers use, so the prefab found there holds it.
/// </summary>
public static class ResourcesManager
{
    private const string SPRITES_PATH = "Sprites/";
    private const string REWARD_SPRITES_PATH = "Sprites/Rewards/";
    private const string ANIMATED_REWARD_SPRITES_PATH = "Sprites/Rewards/Animated/";
    private const string JOB_SPRITES_PATH = "Sprites/Jobs/";
    private const string ATLASES_PATH = "Personages/Atlases/";
    private const string PALETTES_PATH = "Personages/Palettes/";
    private const string YOUTUBERS_PATH = "Youtubers/";
    private const string ACTOR_PATH = "Prefabs/Actor";
    private const string BOSSES_PATH = "Prefabs/Bosses/";
    private const string MISSILES_PATH = "Prefabs/Missiles/";
    /// <summary>
    /// The id is appended straight after the dash, so ability id 7 loads
    /// "Prefabs/Abilities/Ability-7".
    /// </summary>
    private const string ABILITIES_PATH = "Prefabs/Abilities/Ability-";
    private const string ATTACKS_PATH = "Prefabs/Attacks/Attack-";
    private const string COLLECTABLES_PATH = "Prefabs/Collectables/";
    private const string EFFECT_CART_PATH = "Prefabs/EffectCart";
    private const string GACHA_PATH = "Prefabs/Gacha/";
    /// <summary>
    /// This is a file name inside MISSILES_PATH, not a path of its own.
    /// </summary>
    private const string UBER_MISSILE = "UberlinMissile";

    /// <summary>
    /// Basic, LowKey, Boujee, GOAT, TECHNICAL.
    /// </summary>
    private static readonly Color[] RarityColors =
    {
        new Color(0.85f, 0.85f, 0.85f),
        new Color(0.3f, 0.85f, 0.3f),
        new Color(0.3f, 0.6f, 1f),
        new Color(1f, 0.75f, 0.15f),
        Color.white
    };

    public static Sprite GetSprite(string _name)
    {
        return Resources.Load<Sprite>(SPRITES_PATH + _name);
    }

    public static Sprite GetRewardSprite(string _name)
    {
        return Resources.Load<Sprite>(REWARD_SPRITES_PATH + _name);
    }

    public static Sprite GetAnimatedRewardSprite(string _name)
    {
        return Resources.Load<Sprite>(ANIMATED_REWARD_SPRITES_PATH + _name);
    }

    /// <summary>
    /// Sprite named "prefix_rarityIndex", e.g. "select_bg_2" for Boujee.
    /// </summary>
    public static Sprite GetRaritySprite(string _prefix, ActorRarity _rarity)
    {
        // This goes through GetSprite, so the example resolves to "Sprites/select_bg_2".
        return GetSprite(string.Format("{0}_{1}", _prefix, (int)_rarity));
    }

    public static Color GetRarityColor(ActorRarity _rarity)
    {
        // The index is the rarity's int value, valid from 0 to 4; a rarity past the five entries
        // throws.
        return RarityColors[(int)_rarity];
    }

    /// <summary>
    /// The rarity colour for rich text, e.g. "#4DD94D".
    /// </summary>
    public static string GetRarityColorText(ActorRarity _rarity)
    {
        Color color = GetRarityColor(_rarity);
        // Each channel is scaled to 0–255 and truncated rather than rounded, and alpha is left
        // out. For LowKey, 0.3 × 255 = 76.5 becomes 76 (4C) and 0.85 × 255 = 216.75 becomes 216
        // (D8).
        return string.Format("#{0:X2}{1:X2}{2:X2}", (int)(color.r * 255f), (int)(color.g * 255f), (int)(color.b * 255f));
    }

    public static Sprite GetJobSprite(string _name)
    {
        return Resources.Load<Sprite>(JOB_SPRITES_PATH + _name);
    }

    public static Sprite GetActorsAtlas(string _id)
    {
        return Resources.Load<Sprite>(ATLASES_PATH + _id);
    }

    public static Sprite GetActorPaletsSwaps(string _id)
    {
        return Resources.Load<Sprite>(PALETTES_PATH + _id);
    }

    public static Texture2D GetYoutubersTexture(string _name)
    {
        return Resources.Load<Texture2D>(YOUTUBERS_PATH + _name);
    }

    public static GameObject GetActor()
    {
        // The prefab must exist with a BaseActor on it, because a null load would throw at
        // .gameObject.
        return Resources.Load<BaseActor>(ACTOR_PATH).gameObject;
    }

    public static GameObject GetBoss(string _name)
    {
        BaseBoss boss = Resources.Load<BaseBoss>(BOSSES_PATH + _name);
        // Returns null when no BaseBoss prefab has that name, so callers must check the result.
        return boss != null ? boss.gameObject : null;
    }

    /// <summary>
    /// The uber missile flies straight across the screen; the others are aimed attacks.
    /// </summary>
    public static GameObject GetMissle(string _name)
    {
        // An exact, case-sensitive match picks the component type, and every other name must be a
        // prefab holding a MissleAttack.
        if (_name == UBER_MISSILE)
        {
            return Resources.Load<UberlineMissle>(MISSILES_PATH + _name).gameObject;
        }
        return Resources.Load<MissleAttack>(MISSILES_PATH + _name).gameObject;
    }

    public static GameObject GetAbilityById(string _id)
    {
        return Resources.Load<GameObject>(ABILITIES_PATH + _id);
    }

    public static GameObject GetAttackById(int _id)
    {
        // The int id is formatted into the name, so id 3 loads "Prefabs/Attacks/Attack-3".
        return Resources.Load<GameObject>(ATTACKS_PATH + _id);
    }

    public static GameObject GetCollectebleByName(string _name)
    {
        return Resources.Load<GameObject>(COLLECTABLES_PATH + _name);
    }

    public static GameObject GetEffectCart()
    {
        return Resources.Load<AbilityEffectCard>(EFFECT_CART_PATH).gameObject;
    }

    public static GameObject GetGacha(string _name)
    {
        // The name must match a prefab with a GachaBoxView, because a null load throws here.
        return Resources.Load<GachaBoxView>(GACHA_PATH + _name).gameObject;
    }
}
