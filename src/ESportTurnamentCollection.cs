/*
 * Builds an ID lookup of e-sport tournaments from the serialized list. FindESportTournamentModel
 * returns null until ConvertToDictionary has run.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ESportTurnamentCollection
{
    private Dictionary<string, ESportTournamentModel> eSportsDictionary;
    public List<ESportTournamentModel> ESports;

    public void ConvertToDictionary()
    {
        eSportsDictionary = new Dictionary<string, ESportTournamentModel>();

        // A null list leaves an empty dictionary. A duplicate ID makes Dictionary.Add throw, which
        // stops the conversion partway.
        if (ESports != null)
        {
            for (int i = 0; i < ESports.Count; i++)
            {
                eSportsDictionary.Add(ESports[i].ID, ESports[i]);
            }
        }
    }

    public ESportTournamentModel FindESportTournamentModel(string _modelId)
    {
        // Returns null both before conversion and for unknown IDs.
        if (eSportsDictionary != null) {
            if (eSportsDictionary.ContainsKey(_modelId))
            {
                return eSportsDictionary[_modelId];
            }
        }

        return null;
    }
}
