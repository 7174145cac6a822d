/*
 * Locks or unlocks map buildings by player level. On enable it indexes the serialized buildings by
 * ID and subscribes to the level-up event. It then sets each lockable building's lock state to the
 * opposite of its location restriction check.
 */
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Services.LevelRestrictions;
using UnityEngine;

public class BuildingHandler : MonoBehaviour
{
    [SerializeField]
    private List<MapBuilding> mapBuildings = new List<MapBuilding>();
    private Dictionary<BuildingID, MapBuilding> restrictionsMap = new Dictionary<BuildingID, MapBuilding>();

    void OnEnable()
    {
        Initialize();
    }

    private void Initialize()
    {
        GenerateRestrictionMap();
        // Removing the handler before adding it keeps a single subscription even when OnEnable
        // runs repeatedly.
        Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.LevelUpEvent -= PassRestrictions;
        Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.LevelUpEvent += PassRestrictions;
        PassRestrictions();
    }

    private void GenerateRestrictionMap()
    {
        // The map is built only once; rebuilding on every enable would call Add with existing
        // keys, and Dictionary.Add throws on a duplicate BuildingID.
        if (restrictionsMap.Count == 0)
        {
            foreach (var restriction in mapBuildings)
            {
                restrictionsMap.Add(restriction.BuildingID, restriction);
            }
        }
    }

    private void PassRestrictions()
    {
        foreach (var restriction in restrictionsMap)
        {
            if (restriction.Value.CanBeLocked)
            {
                bool passRestriction = BaseRestriction.PassRestriction(RestrictionType.Location, restriction.Key);
                restriction.Value.SetLockBuilding(!passRestriction);
            }
        }
    }

    void OnDisable()
    {
        Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.LevelUpEvent -= PassRestrictions;
    }
}
