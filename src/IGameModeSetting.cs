using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a round is played with: the squad, the level, the difficulty and the roll.
/// </summary>
public interface IGameModeSetting
{
    List<ActorModel> ActorModelsToInit { get; }
    LevelSetup CurrentLevelSetup { get; }
    DifficultySetup Difficulty { get; }
    Vector2 MapSize { get; }
    LevelRollModel RollModel { get; }
    SquadBonusMatchModel SquadBonusMatchModel { get; }
}
