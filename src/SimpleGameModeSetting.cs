/*
 * Holds the difficulty, squad, squad bonus, level and roll chosen for one round and hands them out
 * through properties. Map size, enemy count, sentry share and enemy speed are read from the
 * difficulty on each access rather than copied when the object is built.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings of a regular round, built by the squad panel before the battle scene loads.
/// </summary>
public class SimpleGameModeSetting : IGameModeSetting
{
    /// <summary>
    /// RollModel returns whatever this public field holds when it is read, so assigning the field
    /// later changes what the round sees.
    /// </summary>
    public LevelRollModel levelRollModel;

    private readonly DifficultySetup difficulty;
    private readonly List<ActorModel> actorModels;
    private readonly SquadBonusMatchModel squadBonusMatchModel;
    private readonly LevelSetup levelSetup;

    public SimpleGameModeSetting(DifficultySetup _difficulty, List<ActorModel> _actorModels,
                                 SquadBonusMatchModel _squadBonusMatchModel, LevelSetup _levelSetup,
                                 LevelRollModel _levelRollModel)
    {
        difficulty = _difficulty;
        actorModels = _actorModels;
        squadBonusMatchModel = _squadBonusMatchModel;
        levelSetup = _levelSetup;
        levelRollModel = _levelRollModel;
    }

    public List<ActorModel> ActorModelsToInit => actorModels;
    /// <summary>
    /// CurrentLevelSetup and LevelSetup both return the same levelSetup object.
    /// </summary>
    public LevelSetup CurrentLevelSetup => levelSetup;
    public LevelSetup LevelSetup => levelSetup;
    public DifficultySetup Difficulty => difficulty;
    public Vector2 MapSize => difficulty.MapSize;
    public LevelRollModel RollModel => levelRollModel;
    public SquadBonusMatchModel SquadBonusMatchModel => squadBonusMatchModel;

    public int LevelAICount => difficulty.LevelAICount;
    public int SentryPersentage => difficulty.SentryPersentage;
    /// <summary>
    /// Speed of enemy squads relative to their own actors' speed.
    /// </summary>
    public float AISpeed => difficulty.EmemieSpeedCoef;
}
