/*
 * Holds all squad setups and picks a random AI squad for the current difficulty and level setup.
 * Prepare must be called before RandomAISquadId. It builds a lookup from difficulty name to level
 * setup name to squad IDs, using each squad's difficulty entries and usable level names.
 */
using Scripts.Core.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[Serializable]
public class SquadsCollection
{
    public List<SquadSetup> Squads;
    
    private Dictionary<string, Dictionary<string, List<int>>> aiSquads; // difficulty > levels > squads

    public SquadsCollection()
    {

    }

    /// <summary>
    /// Logs an error and returns 0 when the difficulty or the level setup has no entry. Otherwise
    /// it picks uniformly among the listed IDs. Random.Range excludes its upper bound, and every
    /// list holds at least one ID because a list is only created when an ID is added to it.
    /// </summary>
    public int RandomAISquadId(IGameModeSetting _setting)
    {
        if (!aiSquads.ContainsKey(_setting.Difficulty.Name))
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "no difficulty name in squads setup ", _setting.Difficulty.Name);
            return 0;
        }
        
        if (!aiSquads[_setting.Difficulty.Name].ContainsKey(_setting.CurrentLevelSetup.Name))
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "no difficulty name in squads setup ", _setting.CurrentLevelSetup.Name);
            return 0;
        }

        return aiSquads[_setting.Difficulty.Name][_setting.CurrentLevelSetup.Name][UnityEngine.Random.Range(0, aiSquads[_setting.Difficulty.Name][_setting.CurrentLevelSetup.Name].Count)];
    }

    public void Prepare()
    {
        aiSquads = new Dictionary<string, Dictionary<string, List<int>>>();

        foreach (var squad in Squads)
        {
            // A squad listed twice for the same difficulty is added twice to each level list,
            // which doubles its chance of being picked. The probability value is not read here.
            foreach (var p in squad.DifficultyProbablityty)
            {
                if (!aiSquads.ContainsKey(p.difficultyName))
                    aiSquads.Add(p.difficultyName, new Dictionary<string, List<int>>());
                    
                foreach (string levelsSetupCanBeUsed in squad.LevelsCanBeUsed)
                {
                    if (!aiSquads[p.difficultyName].ContainsKey(levelsSetupCanBeUsed))
                    {
                        aiSquads[p.difficultyName].Add(levelsSetupCanBeUsed, new List<int>());
                    }
                    aiSquads[p.difficultyName][levelsSetupCanBeUsed].Add(squad.ID);
                }
            }
        }
    }
  
   /// <summary>
   /// Scans linearly and returns the first squad with the given ID, or null if none matches.
   /// </summary>
   public SquadSetup GetSquadById(int id)
    {

        foreach (var squad in Squads)
        {
            if (squad.ID == id)
            {
                return squad;        
            }
        }
        return null;
        
    }
}

[System.Serializable]
public class DifficultySquadProbablityty
{
    public string difficultyName;
    public int probability;
}
