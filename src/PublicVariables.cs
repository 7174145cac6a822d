/*
 * Holds game-wide settings as static members, most of them constants: version strings, timings,
 * counts, and the string keys used for loot, rewards, pooled objects, tags, scenes and tutorial
 * content. The version properties read Application.version on each access. ShowDebugButtons and
 * MAX_ACTORS_COUNT_IN_SNAKE are writable statics. Every other value is const and fixed at compile
 * time.
 */
using UnityEngine;
public static class PublicVariables
{
    /// <summary>
    /// Writable at runtime, unlike the constants around it, and starts false.
    /// </summary>
    public static bool ShowDebugButtons = false;
    public static string APP_VERSION { get { return Application.version; } }
    /// <summary>
    /// Both version properties end at Application.version, so ClientVersion and ClientVersionShort
    /// return the same string.
    /// </summary>
    public static string ClientVersion {
        get 
        {
            return ClientVersionShort;
        }
    }

    public static string ClientVersionShort {
        get {
            return APP_VERSION;
        }
    }

    /// <summary>
    /// Same two-letter code as PLAYFAB_COINS_KEY below.
    /// </summary>
    public const string VIRTUAL_CURRENCTY_COIN = "CO";

    public const string NEW_LINE = "\n";
    /// <summary>
    /// PowerScrollRect uses this when no sensitivity has been saved in PlayerPrefs.
    /// </summary>
    public const float DEFAULT_SCROLL_SENSITIVITY = 100;

    public const string TERMS_OF_SERVICE = "https://www.studio.example/terms-of-service";
    public const string PRIVACY_POLICY_LINK = "https://www.studio.example/privacy-policy";
    public const string RATE_URL = "http://google.com/";
    public const string SECRET_TOKEN_DATA = "!!@#TOCKEN";

    public const int MAX_ACTORS_MOVE_HISTORY_COUNT = 10;
    public const int MIN_ACTORS_GO_BATTLE_COUNT = 3;
    /// <summary>
    /// Roll timings are float values. The start and end change times differ by 0.2.
    /// </summary>
    public const float START_ROLL_CHANGE_TIME = 1.2f;
    public const float END_ROLL_CHANGE_TIME = 1.4f;
    public const float ROLL_START_DIFF_TIME = 0.2f;
    public const float ROLL_STOP_TIME_IN_SECONDS_FOR_ELEMENT = 0.5f;
    public const float ROLL_BOUNCE_TIME_IN_SECONDS_FOR_ELEMENT = 0.5f;
    /// <summary>
    /// Static rather than const, so it can be changed at runtime and is read at its current value.
    /// </summary>
    public static int MAX_ACTORS_COUNT_IN_SNAKE = 8;
    /// <summary>
    /// Chest count range runs from 1 to 3.
    /// </summary>
    public const int MIN_CHEST_COUNT = 1;
    public const int MAX_CHEST_COUNT = 3;
    public const int MIN_ACTORS_FOR_ESPORT = 4;

    /// <summary>
    /// The blink time is a float, while the magnet time is a whole number of seconds held as an
    /// int.
    /// </summary>
    public const float LOOT_BLINK_TIME = 2.0f;
    public const int LOOT_MAGNET_TIME_SEC = 10;
    public const int LOOT_MAGNET_SPEED = 8000;

    /// <summary>
    /// String formatted with param int that equeals 'id' of attack param
    /// </summary>
    public const string ATTACK_NAME_PREFIX = "Attack-{0}";
    /// <summary>
    /// String formatted with param string that equeals 'id' of ability param
    /// </summary>
    public const string ABILITY_NAME_PREFIX = "Ability-{0}";

    /// <summary>
    /// These must match tags defined in the Unity project for tag checks to succeed.
    /// </summary>
    public const string TAG_OBSTACLE = "Obstacle";
    public const string TAG_PLAYER = "Player";
    public const string TAG_MISSLE = "Missle";

    public const int DEFAULT_TILE_SIZE = 32;

    //PLAYFAB
    public const int MAX_CHARACTER_LEVEL = 3;
    public const int MAX_CHARACTER_LEVEL_UI = 4;

    public const string PLAYFAB_CONTAINER_NAME = "CONTAINER";
    public const string PLAYFAB_CHARACTER_NAME = "CHARACTER";
    public const string PLAYFAB_TICKET_NAME = "TICKET";
    public const string PLAYFAB_COINS_RANGE_NAME = "COINS";
    public const string PLAYFAB_GEMS_RANGE_NAME = "GEMS";

    public const string PLAYFAB_DEFAULT_CATALOG_NAME = "Characters";

    /// <summary>
    /// Two-letter currency codes. The coin code equals VIRTUAL_CURRENCTY_COIN.
    /// </summary>
    public const string PLAYFAB_COINS_KEY = "CO";
    public const string PLAYFAB_GEMS_KEY = "GE";

    public const string LOOT_TYPE_CASH = "Cash";
    public const string LOOT_TYPE_COINS = "Coins";
    public const string LOOT_TYPE_GEMS = "Gems";
    public const string LOOT_TYPE_PARCELS = "Parcel";
    public const string LOOT_TYPE_CONTAINER = "Container";
    public const string LOOT_TYPE_TICKET = "Ticket";
    public const string LOOT_TYPE_POWER_UP = "PowerUp";
    public const string LOOT_TYPE_NULL = "Null";
    /// <summary>
    /// Written in upper case, unlike most loot types, so ordinary string equality will not match
    /// "Chest".
    /// </summary>
    public const string LOOT_TYPE_CHEST = "CHEST";
    public const string POWERUP_YOLO = "YOLO";

    public const string LOOT_TYPE_XP = "XP";

    public const string OFFICE_BOSS_WALL_KEY = "OFFICE_BOSS_WALL";
    public const string OFFICE_BOSS_WALL_VFX = "OFFICE_BOSS_PAPER_FX";
    public const string OFFICE_BOSS_DEATH_ATTACK = "OFFICE_BOSS_DEATH_ATTACK";

    public const string DJ_BOSS_ATTACK1 = "DJ_BOSS_ATTACK1";
    public const string DJ_BOSS_ATTACK2 = "DJ_BOSS_ATTACK2";
    public const string GUARD_BOSS_ATTACK = "GUARD_BOSS_ATTACK";
    public const string UBER_ATTACK = "UBER_ATTACK";

    /// <summary>
    /// 604,800 seconds is 7 × 24 × 3600, which is one week.
    /// </summary>
    public const int VIDEO_TICKET_RESTORE_IN_SECONDS = 604_800;
    public const int MIN_NAME_LENGHT = 3;

    public const float ESPORT_LOOSE_COEF = 1;

    public const float SNAKE_SPEED_CHANGE_COEFICIENT = 5f;

    public const float COINS_TO_GEMS = 10;
    public const int TIME_COEF_COINS = 60;
    public const int TIME_COEF_GEMS = 1;

    public const int SECOR_SIZE = 24;

    public const string PLAYFAB_USE_REDEEM_RESPONCE_TYPE_ADDED = "added";
    public const string PLAYFAB_USE_REDEEM_RESPONCE_TYPE_NO_SUCH_REDEEM = "noSuchRedeem";
    public const string PLAYFAB_USE_REDEEM_RESPONCE_TYPE_ERROR = "errorHappened";

    /// <summary>
    /// The tutorial battle uses difficulty id 0.
    /// </summary>
    public const int TUTORIAL_BATTLE_LEVEL_DIFFICULTY_ID = 0;
    public const string TUTORIAL_OFFICE_LEVEL_NAME = "<sprite=1>";
    /// <summary>
    /// Scene names must match scenes in the build for loading by name to work.
    /// </summary>
    public const string DEFAULT_BATTLE_SCENE_NAME = "GameScene";
    public const string TUTORIAL_BATTLE_SCENE_NAME = "TutorialGameScene";

    public const string TUTORIAL_FIRST_CHARACTER_ID = "AARAV_BARISTA";
    public const string TUTORIAL_RANDOM_GOAT_CHARACTER_ID = "SCIENTIST";

    public const string TUTORIAL_CONTAINER_TUTORIAL = "CONTAINER_TUTORIAL";
    public const string TUTORIAL_CONTAINER_BONUS = "CONTAINER_TUTORIAL_BONUS";
    public const int TUTORIAL_BONUS_AMOUNT = 3;

    public const string TUTORIAL_ESPORT_TOURNAMENT_NAME = "TUTORIAL_ESPORT";
    public const float TUTORIAL_ESPORT_TIME = 60f;


    public const int TUTORIAL_MIN_COINTS_TO_SHOW_STORE_TUTORIAL = 20;


    /// <summary>
    /// 48 hours, which is two days.
    /// </summary>
    public const double RETENTION_TIME_IN_HOURS = 48;

    /// <summary>
    /// Seconds per tier: 180 is 3 minutes, 300 is 5, 1200 is 20 and 3600 is one hour.
    /// </summary>
    public const int VIDEO_REDUCTION_VALUE_IN_SECONDS_BASIC = 180;
    public const int VIDEO_REDUCTION_VALUE_IN_SECONDS_LOWKEY = 300;
    public const int VIDEO_REDUCTION_VALUE_IN_SECONDS_BOUJEE = 1200;
    public const int VIDEO_REDUCTION_VALUE_IN_SECONDS_GOAT = 3600;

    public const string JOB_CHARACTER_REQUIREMENTS_ID = "ID";
    public const string JOB_CHARACTER_REQUIREMENTS_TAG = "Tag";
    public const string JOB_CHARACTER_REQUIREMENTS_RARITY = "Rarity";

    /// <summary>
    /// Each reward type has a locked twin named with the "Locked" suffix, for example "Coins" and
    /// "CoinsLocked". The coins and gems strings equal the matching loot types.
    /// </summary>
    public const string REWARD_TYPE_XP = "Xp";
    public const string REWARD_TYPE_XP_LOCKED = "XpLocked";
    public const string REWARD_TYPE_COINS = "Coins";
    public const string REWARD_TYPE_GEMS = "Gems";
    public const string REWARD_TYPE_TICKET = "Ticket";
    public const string REWARD_TYPE_PARCEL_CARDBOARD = "ParcelCardboard";
    public const string REWARD_TYPE_PARCEL_WOODEN = "ParcelWooden";
    public const string REWARD_TYPE_PARCEL_STEEL = "ParcelSteel";
    public const string REWARD_TYPE_PARCEL_GOLDEN = "ParcelGolden";

    public const string REWARD_TYPE_COINS_LOCKED = "CoinsLocked";
    public const string REWARD_TYPE_GEMS_LOCKED = "GemsLocked";
    public const string REWARD_TYPE_TICKET_LOCKED = "TicketLocked";
    public const string REWARD_TYPE_PARCEL_CARDBOARD_LOCKED = "ParcelCardboardLocked";
    public const string REWARD_TYPE_PARCEL_WOODEN_LOCKED = "ParcelWoodenLocked";
    public const string REWARD_TYPE_PARCEL_STEEL_LOCKED = "ParcelSteelLocked";
    public const string REWARD_TYPE_PARCEL_GOLDEN_LOCKED = "ParcelGoldenLocked";

    public const string END_PORTAL_ACTOR = "FinishPortalActor";
    public const string DAMAGABLE_DESTROYED_VFX = "DamagableDestroyedVFX";
    public const string LOOT_COLLECTED_VFX = "LootCollectedVFX";
    public const string FREEZE_VFX = "FreezeVFX";

    public const int LEADERBOARD_ELEMENTS = 50;

}
