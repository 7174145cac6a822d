/*
 * Rolls the settings for one level: a difficulty, an objective, a loot roll and the loot for that
 * difficulty, plus the DifficultySetup that matches the difficulty. The difficulty must be set
 * before GameLoot, because the loot is read for it, and every write through GameDifficult also
 * looks DifficultySettings up again. GenerateLevel draws difficulty and objective at random among
 * the values the player's level has unlocked; the int constructor and SetTutorialLevel set them
 * directly. GetProcessor then turns the objective and DifficultySettings into the event processor
 * that tracks the level's goal.
 */
using System.Collections.Generic;
using Scripts.Core.Types;
using UnityEngine;

public class LevelRollModel
{
    private GameDifficulty gameDifficult;
    private GameObjective gameObjective;

    #region Calculations    
    /// <summary>
    /// Stays null until GameDifficult is assigned, and also when no configured difficulty has a
    /// Name equal to the enum's name.
    /// </summary>
    public DifficultySetup DifficultySettings;

    #endregion

    /// <summary>
    /// Leaves every value at its default, so DifficultySettings, GameRoll and GameLoot stay null
    /// until GenerateLevel, SetTutorialLevel or a property write fills them.
    /// </summary>
    public LevelRollModel()
    {
    }

    public LevelRollModel(int dificulty, int objective, int lootId)
    {
        // The ints are cast without a range check. The difficulty goes through the property so
        // that DifficultySettings is filled, while the objective is written straight to its field.
        GameDifficult = (GameDifficulty)dificulty;
        gameObjective = (GameObjective)objective;
        GameRoll = Singleton<SettingsProvider>.Instance.RollLoot.GetRollLootById(lootId);
        GameLoot = GameRoll.GetLoot(GameDifficult);
    }

    public GameDifficulty GameDifficult
    {
        get
        {
            return gameDifficult;
        }

        set
        {
            gameDifficult = value;
            // List.Find returns null when nothing matches; for example, GameDifficulty.Hard looks
            // for an entry named "Hard".
            DifficultySettings = Singleton<SettingsProvider>.Instance
                                                            .Difficulties.Difficulties
                                                            .Find(diff => diff.Name.Equals(
                                                                      GameDifficult.ToString()));
        }
    }

    public GameObjective GameObjective
    {
        get
        {
            return gameObjective;
        }

        set
        {
            gameObjective = value;
        }
    }

    public RollModel GameRoll { get; private set; }
    public RollLootModel GameLoot { get; set; }

    /// <summary>
    /// Difficulty comes first because the loot on the last line is read for it.
    /// </summary>
    public void GenerateLevel()
    {
        GameDifficult = GenerateGameDifficult();
        GameObjective = GenerateGameObjective();

        GameRoll = Singleton<SettingsProvider>.Instance.RollLoot.GetRandomModel();
        GameLoot = GameRoll.GetLoot(GameDifficult);
    }

    /// <summary>
    /// Keeps each difficulty whose required level is at or below the player's level and picks one
    /// of those with equal chance. For example, at player level 5 with required levels 0, 3, 10 and
    /// 20, only the first two stay and each has a 1 in 2 chance.
    /// </summary>
    private GameDifficulty GenerateGameDifficult()
    {
        List<int> allRequiredLevels = new List<int>()
        {
            (int)GameDifficulty.Easy,
            (int)GameDifficulty.Normal,
            (int)GameDifficulty.Hard,
            (int)GameDifficulty.Nightmare,
        };

        List<int> outputDiscricts = new List<int>();

        int currentPlayerLevel = Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Level;

        foreach (int curLEvel in allRequiredLevels)
        {
            var requiredLevel = Singleton<SettingsProvider>.Instance.LevelRestrictions
                                                           .GetGameDiffucultRequiredLevel((
                                                                     GameDifficulty) curLEvel);

            if (currentPlayerLevel >= requiredLevel)
            {
                outputDiscricts.Add(curLEvel);
            }
        }

        // Fallback for when nothing is unlocked: Random.Range with ints excludes its upper bound,
        // so this casts 0 to 3 to the enum without checking levels.
        GameDifficulty randomDifficult = (GameDifficulty) UnityEngine.Random.Range(0, 4);

        if (outputDiscricts.Count > 0)
        {
            int randomListIndex = UnityEngine.Random.Range(0, outputDiscricts.Count);
            randomDifficult = (GameDifficulty) outputDiscricts[randomListIndex];
        }

        return randomDifficult;
    }

    /// <summary>
    /// Same selection as GenerateGameDifficult, using the objective unlock levels and the same 0 to
    /// 3 fallback.
    /// </summary>
    private GameObjective GenerateGameObjective()
    {
        List<int> allRequiredLevels = new List<int>()
        {
            (int)GameObjective.Boss,
            (int)GameObjective.Payday,
            (int)GameObjective.Battle,
            (int)GameObjective.Survival,
        };

        List<int> outputModes = new List<int>();

        int currentPlayerLevel = Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Level;

        foreach (int curLEvel in allRequiredLevels)
        {
            var requiredLevel =
                Singleton<SettingsProvider>.Instance.LevelRestrictions
                                           .GetGameModeRequiredLevel((GameObjective) curLEvel);

            if (currentPlayerLevel >= requiredLevel)
            {
                outputModes.Add(curLEvel);
            }
        }

        GameObjective randomMode = (GameObjective) UnityEngine.Random.Range(0, 4);

        if (outputModes.Count > 0)
        {
            int randomListIndex = UnityEngine.Random.Range(0, outputModes.Count);
            randomMode = (GameObjective) outputModes[randomListIndex];
        }

        return randomMode;
    }

    public void SetTutorialLevel()
    {
        // The difficulty goes through the property so that DifficultySettings follows it; the
        // objective is written to its field.
        GameDifficult = GameDifficulty.Easy;
        gameObjective = GameObjective.Battle;

        GameRoll = Singleton<SettingsProvider>.Instance.RollLoot.GetTutorialRoll();
        GameLoot = GameRoll.GetLoot(GameDifficult);
    }

    /// <summary>
    /// Steps to the next enum value and wraps to Easy when the step lands on Last. Only the
    /// difficulty and DifficultySettings change; GameRoll and GameLoot keep their earlier values.
    /// </summary>
    public void AddDifficulty()
    {
        GameDifficult = (GameDifficulty)( (int) GameDifficult + 1 );
        if (GameDifficult == GameDifficulty.Last)
        {
            GameDifficult = GameDifficulty.Easy;
        }
    }

    /// <summary>
    /// Wraps to Payday, not Boss, when the step reaches Last.
    /// </summary>
    public void AddObjective()
    {
        gameObjective = (GameObjective)( (int) gameObjective + 1 );
        if (gameObjective == GameObjective.Last)
        {
            gameObjective = GameObjective.Payday;
        }
    }

    /// <summary>
    /// Draws a new roll but keeps the current difficulty.
    /// </summary>
    public void GetRandomLoot()
    {
        GameRoll = Singleton<SettingsProvider>.Instance.RollLoot.GetRandomModel();
        GameLoot = GameRoll.GetLoot(GameDifficult);
    }

    /// <summary>
    /// Returns null, after logging, when DifficultySettings is missing or the objective has no
    /// case. Boss and Battle both count enemy deaths, Payday counts collected coins and Survival
    /// counts passed time. The target value comes from DifficultySettings for the current
    /// objective.
    /// </summary>
    public BaseEventProcessor GetProcessor()
    {
        BaseEventProcessor proccesor = null;
        if (DifficultySettings == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "Bad game setitng!");
            return null;
        }

        int value = DifficultySettings.GetRandomValueBasedOnGameObjective(GameObjective);

        switch (GameObjective)
        {
        case GameObjective.Boss:
            proccesor = new EnemyActorDeadProcessor(value, SystemEventType.Battle, null, null);
            break;
        case GameObjective.Payday:
            proccesor = new CoinValueCollectedProcessor(value, SystemEventType.Battle, null, null);
            break;
        case GameObjective.Battle:
            proccesor = new EnemyActorDeadProcessor(value, SystemEventType.Battle, null, null);
            break;
        case GameObjective.Survival:
            proccesor = new TimePassedProcessor(value, SystemEventType.Battle, null, null);
            break;
        default:
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "Bad game setitng!");
            break;
        }

        return proccesor;
    }

    /// <summary>
    /// Returns an empty string for any value without a case, such as Last.
    /// </summary>
    public static string GetDifficaltyName(GameDifficulty gameDifficulty)
    {
        switch (gameDifficulty)
        {
        case GameDifficulty.Easy:
            return LocalizationProvider.GetString(StringKey.DIFFICULTY_EASY);
        case GameDifficulty.Normal:
            return LocalizationProvider.GetString(StringKey.DIFFICULTY_NORMAL);
        case GameDifficulty.Hard:
            return LocalizationProvider.GetString(StringKey.DIFFICULTY_HARD);
        case GameDifficulty.Nightmare:
            return LocalizationProvider.GetString(StringKey.DIFFICULTY_NIGHTMARE);
        default:
            return string.Empty;
        }
    }

    public static string GetModeName(GameObjective gameObjective)
    {
        switch (gameObjective)
        {
        case GameObjective.Payday:
            return LocalizationProvider.GetString(StringKey.MODE_PAYDAY);
        case GameObjective.Survival:
            return LocalizationProvider.GetString(StringKey.MODE_SURVIVAL);
        case GameObjective.Battle:
            return LocalizationProvider.GetString(StringKey.MODE_BATTLE);
        case GameObjective.Boss:
            return LocalizationProvider.GetString(StringKey.MODE_BOSS);
        default:
            return string.Empty;
        }
    }
}
