/*
 * Serializable squad definition listing its actor IDs, the level setups it may appear on and its
 * difficulty entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class SquadSetup
{
    public string Name;

    public List<string> ActorsID;
    /// <summary>
    /// Builds a new list on every access. It resolves each ID at level 0 through the
    /// SettingsProvider singleton and calls CopyInitial on the result, keeping ActorsID order.
    /// </summary>
    public List<ActorModel> ActorModels
    {
        get
        {
            List<ActorModel> result = new List<ActorModel>();
            
            foreach (string s in ActorsID)
            {
                result.Add(Scripts.Core.Types.Singleton<SettingsProvider>.Instance.Actors.GetActorModelByIdAndLevel(s, 0).CopyInitial());
            }
                
            return result;
        }
    }

    public List<string> LevelsCanBeUsed;
    public int ID;

    public List<DifficultySquadProbablityty> DifficultyProbablityty;
}
