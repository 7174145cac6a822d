/*
 * Turns a serialized list of character collections into an ID lookup and links each collection to
 * its actors' models. ConvertListToDictionary must run before GetCharacterCollectionModelById,
 * because the dictionary is only created there. While building the lookup it also registers the
 * collection on the actor model for levels 0 through 3 of each listed character.
 * UnlockedTubersCollection counts unlocked Tubers collections from the list, not from the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using Scripts.Core.Types;
using UnityEngine;

[Serializable]
public class CharacterCollectionList
{
    private Dictionary<string, CharacterCollectionModel> characterCollectionModelDictionary;
    public List<CharacterCollectionModel> CharacterCollectionModelList;

    public int UnlockedTubersCollection
    {
        get
        {
            // Recomputed on every read, and each IsUnlocked check queries the player's owned
            // characters.
            int tubersCount = 0;
            for (int i = 0; i < CharacterCollectionModelList.Count; i++)
            {
                if (CharacterCollectionModelList[i].Type == CharacterCollectionType.Tubers &&
                    CharacterCollectionModelList[i].IsUnlocked)
                {
                    tubersCount++;
                }
            }

            return tubersCount;
        }
    }
        
    public void ConvertListToDictionary()
    {
        // Rebuilt from scratch each call, so repeated calls drop earlier entries.
        characterCollectionModelDictionary = new Dictionary<string, CharacterCollectionModel>();
        foreach (var characterCollectionModel in CharacterCollectionModelList)
        {
            string characterCollectionModelCollectionId = characterCollectionModel.CollectionID;
            // With duplicate IDs the first collection wins; later ones are logged and are not
            // linked to any actor models.
            if (!characterCollectionModelDictionary.ContainsKey(characterCollectionModelCollectionId))
            {
                characterCollectionModelDictionary.Add(characterCollectionModelCollectionId, characterCollectionModel);
                SetupCharactersList(characterCollectionModel);
            }
            else
            {
                Logger.Log(LogMode.Error, LoggerLogType.Parsing, $"CharacterCollectionModelList. Same collection id {characterCollectionModelCollectionId}");
            }
        }
    }

    public CharacterCollectionModel GetCharacterCollectionModelById(string _characterCollectionModelId)
    {
        // Returns null for an unknown ID, and calls made before ConvertListToDictionary fail on
        // the null dictionary.
        if (characterCollectionModelDictionary.ContainsKey(_characterCollectionModelId))
        {
            return characterCollectionModelDictionary[_characterCollectionModelId];
        }

        return null;
    }

    /// <summary>
    /// The same character ID gets the collection linked at levels 0, 1, 2 and 3, so every level
    /// variant of the actor knows its collection.
    /// </summary>
    private void SetupCharactersList(CharacterCollectionModel _characterCollectionModel)
    {
        for (int i = 0; i < _characterCollectionModel.CharacterList.Count; i++)
        {
            string actorId = _characterCollectionModel.CharacterList[i];

            SetupLevel(actorId, 0, _characterCollectionModel);
            SetupLevel(actorId, 1, _characterCollectionModel);
            SetupLevel(actorId, 2, _characterCollectionModel);
            SetupLevel(actorId, 3, _characterCollectionModel);
        }
    }

    private void SetupLevel(string _actorId, int _level, CharacterCollectionModel _characterCollectionModel)
    {
        ActorModel actorModel = Singleton<SettingsProvider>.Instance
            .Actors.GetActorModelByIdAndLevel(_actorId, _level);
        // A missing actor or level is only logged, and the other levels and characters are still
        // processed.
        if (actorModel != null)
        {
            actorModel.AddCharacterCollectionModel(_characterCollectionModel);
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, $"Can't fine actor model with ID = { _actorId } and level={_level}");
        }
    }

}
