/*
 * Indexes a serialized list of actor models by string ID and then by level, and answers lookups
 * against that two-level index. ConvertListToDictionary has to run first; before it, both getters
 * log an error and return null. Each failed lookup also logs which key was missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ActorsCollection {
    public int PackIndex;
    public int PacksCount;

    public int MaxActorsInPackCount;
    public int AllActorsCount;

    public int ActorsCount;
    public List<ActorModel> ListOfActors;

    /// <summary>
    /// The outer key is the actor ID and the inner key is the level, so one ID can hold many
    /// levels.
    /// </summary>
    private Dictionary<string, Dictionary<int, ActorModel>> parsedDictionary;

    public ActorsCollection() {
        ListOfActors = new List<ActorModel>();
    }

    /// <summary>
    /// Rebuilds the index from scratch. A repeated ID-and-level pair is logged and the later entry
    /// wins. The same ID with a new level just adds to that ID's inner map, so ("orc", 1) and
    /// ("orc", 2) give one outer key holding two levels.
    /// </summary>
    public void ConvertListToDictionary() {
        parsedDictionary = new Dictionary<string, Dictionary<int, ActorModel>>();

        foreach (ActorModel actorModel in ListOfActors) {
            if (parsedDictionary.ContainsKey(actorModel.ID)) {
                if (parsedDictionary[actorModel.ID].ContainsKey(actorModel.Level)) {
                    Logger.Log(LogMode.Error, LoggerLogType.Parsing, "same ID and Level for actor id=",
                    actorModel.ID, " level=", actorModel.Level);

                    parsedDictionary[actorModel.ID][actorModel.Level] = actorModel;

                } else {
                    parsedDictionary[actorModel.ID].Add(actorModel.Level, actorModel);
                }

            } else {
                parsedDictionary.Add(actorModel.ID, new Dictionary<int, ActorModel>());
                parsedDictionary[actorModel.ID].Add(actorModel.Level, actorModel);
            }
        }
    }

    public ActorModel GetActorModelByIdAndLevel(string id, int level) {
        if (parsedDictionary == null) {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary is not converted from list");
            return null;
        }

        if (parsedDictionary.ContainsKey(id)) {
            if (parsedDictionary[id].ContainsKey(level)) {
                return parsedDictionary[id][level];
            } else {
                Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary has not actors by ID = ", id, " level = ", level);
            }
        } else {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary has not actors by ID = ", id);
        }

        return null;
    }

    /// <summary>
    /// Returns the stored inner dictionary itself, not a copy, so adding or removing levels through
    /// it changes what GetActorModelByIdAndLevel finds.
    /// </summary>
    public Dictionary<int, ActorModel> GetActorModelLevelsById(string id) {
        if (parsedDictionary == null) {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary is not converted from list");
            return null;
        }

        if (parsedDictionary.ContainsKey(id)) {
            return parsedDictionary[id];

        } else {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "dictionary has not actors by ID = ", id);
        }

        return null;
    }
}
