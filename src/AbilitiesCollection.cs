/*
 * Turns a serialized list of ability models into a lookup keyed by integer ID and answers lookups
 * by ID. ConvertListToDictionary must run before GetAbilityById; until then GetAbilityById logs an
 * error and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class AbilitiesCollection {

    public List<AbilityModel> ListOfAbilities;

    private Dictionary<int, AbilityModel> parsedDictionary;

    public AbilitiesCollection() {
        ListOfAbilities = new List<AbilityModel>();
    }

    /// <summary>
    /// Rebuilds the lookup from scratch on each call. A repeated ID is logged and the later list
    /// entry replaces the earlier one, so IDs [3, 3] leave the second model under key 3.
    /// </summary>
    public void ConvertListToDictionary() {
        parsedDictionary = new Dictionary<int, AbilityModel>();

        foreach (AbilityModel itemModel in ListOfAbilities) {
            if (parsedDictionary.ContainsKey(itemModel.ID)) {
                Logger.Log(LogMode.Error, LoggerLogType.Parsing, "same ID for ability = ", itemModel.ID, " override");

                parsedDictionary[itemModel.ID] = itemModel;
            } else {
                parsedDictionary.Add(itemModel.ID, itemModel);
            }
        }
    }

    public AbilityModel GetAbilityById(int id) {
        if (parsedDictionary == null) {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary is not converted from list");
            return null;
        }

        if (parsedDictionary.ContainsKey(id)) {
            return parsedDictionary[id];
        }

        Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary has not ability with ID = ", id);

        return null;
    }
}
