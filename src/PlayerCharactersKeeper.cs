/*
 * Keeps the player's owned characters in two views: Characters is the public list, and a private
 * dictionary keyed by ID answers lookups over the same instances. After Characters is filled from
 * loaded data, ConvertToDictionary must run, because the lookup methods read only the dictionary.
 * Pages of at most 25 models come in through AddPartOfPlayfabNode and go out through
 * GetPartOfPlayfabNode. OpenCharacter grants a character in one of three ways: it adds a new
 * model, stacks onto an owned one, or pays the sell price when the character is already at max
 * level. It posts job, achievement and analytics events along the way. Per-character actions look
 * the ID up and delegate to the model, logging an error for unknown IDs.
 */
using System.Collections.Generic;
using Scripts.Services;
using PlayFab;
using PlayFab.ClientModels;
using Scripts.Core.Types;
using Scripts.Services.AppsFlyer;

[System.Serializable]
public class PlayerCharactersKeeper
{
    /// <summary>
    /// Page size for splitting the list; e.g., 60 characters give pages at offsets 0, 25 and 50,
    /// and the last page holds 10.
    /// </summary>
    public const int CHARACTERS_IN_PLAYFAB_NODE = 25;

    public List<CharacterModel> Characters;
    /// <summary>
    /// Index over Characters by ID that must stay in step with the list; both hold the same model
    /// instances.
    /// </summary>
    private Dictionary<string, CharacterModel> charactersDictionary;

    public PlayerCharactersKeeper()
    {
        Characters = new List<CharacterModel>();
        charactersDictionary = new Dictionary<string, CharacterModel>();
    }

    /// <summary>
    /// Merges a loaded page. A known Id replaces the model in both the dictionary entry and
    /// Characters, so the two stay in step.
    /// </summary>
    public void AddPartOfPlayfabNode(List<CharacterModel> partOfCharacterList)
    {
        // A null page does nothing. If one page repeats an ID, the later model wins, because the
        // second occurrence takes the replace branch.
        if (partOfCharacterList != null)
        {
            for (int i = 0; i < partOfCharacterList.Count; i++)
            {
                CharacterModel characterModel = partOfCharacterList[i];
                if (charactersDictionary.ContainsKey(characterModel.ID))
                {
                    CharacterModel oldModel = charactersDictionary[characterModel.ID];
                    // Found by reference, not by ID, so the exact instance the dictionary held is
                    // swapped. If that instance is not in the list (index -1), only the dictionary
                    // entry changes.
                    int oldIndex = Characters.FindIndex(c => object.ReferenceEquals(c, oldModel));
                    if (oldIndex >= 0)
                    {
                        Characters[oldIndex] = characterModel;
                    }
                    charactersDictionary[characterModel.ID] = characterModel;
                }
                else
                {
                    Characters.Add(characterModel);
                    charactersDictionary.Add(characterModel.ID, characterModel);
                }
            }
        }
    }

    /// <summary>
    /// Returns a new list of up to 25 models starting at offset. offset must lie in 0..Count or
    /// GetRange throws; e.g., with Count 60, offset 50 clamps itemsCount to 10, and offset 60
    /// yields an empty list.
    /// </summary>
    public List<CharacterModel> GetPartOfPlayfabNode(int offset)
    {
        int itemsCount = CHARACTERS_IN_PLAYFAB_NODE;
        if (offset + CHARACTERS_IN_PLAYFAB_NODE > Characters.Count)
        {
            itemsCount = Characters.Count - offset;
        }
        return Characters.GetRange(offset, itemsCount);
    }

    /// <summary>
    /// Grants one copy of a character and returns its model, or null when the ID is neither owned
    /// nor found in settings at level 0. For new characters postEvent gates the job, achievement
    /// and analytics events; for owned ones it gates only the analytics post.
    /// </summary>
    public CharacterModel OpenCharacter(string _id, bool postEvent = true)
    {
       
        if (charactersDictionary.ContainsKey(_id))
        {
            CharacterModel charModel = charactersDictionary[_id];
            // An owned character at max level is turned into cash equal to its SellPrice; no
            // events fire, and this call does not touch the model.
            if (charModel.MaxLevelReached() == true)
            {
                Singleton<PlayerData>.Instance.DataModel.AddCash(charModel.SettingsActorModel.SellPrice, AddRewardReason.SellCharacter);
            }
            else
            {
                // For an owned character, the collect-job event fires even when postEvent is
                // false.
                EventsSystem.ProccessEvent(new Scripts.Services.Jobs.Providers.Objective.Events.CollectCharacterJobEvent()
                {
                    Count = 1,
                    Actor = charModel.SettingsActorModel
                });

                charModel.AddCharacter();

                if (postEvent)
                {
                    var eventName = "character_acquired";

                    string _charRarity = charModel.SettingsActorModel.Rarity.ToString();

                    // Duplicate is 1 on this path because the player already owned the character.
                    var eventData = new Dictionary<string, object>
                    {
                        {"CharacterId",_id},
                        {"Rarity",_charRarity },
                        {"Duplicate",1 }
                    };

                    PlayfabWrapper.PostCustomEvent(eventName, eventData, (data) =>
                    {
                        Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
                    }, (error) =>
                    {
                        Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
                    });
                }
            }
            return charModel;
        }
        else
        {

            // A new character is looked up at level 0; an ID with no settings entry falls through
            // to return null, with no state changed.
            ActorModel actorModel = Singleton<SettingsProvider>.Instance.Actors.GetActorModelByIdAndLevel(_id, 0);
            
            if (actorModel != null)
            {
                // Added to both collections together so the list and the dictionary stay
                // consistent.
                CharacterModel characterModel = new CharacterModel(_id);
                charactersDictionary.Add(_id, characterModel);
                Characters.Add(characterModel);

                if(postEvent)
                {
                    var _charRarity = characterModel.SettingsActorModel.Rarity.ToString();

                    EventsSystem.ProccessEvent(new Scripts.Services.Achievements.Events.CharacterAddedEvent() { addecActor = actorModel, eventType = SystemEventType.Global });
                    EventsSystem.ProccessEvent(new Scripts.Services.Jobs.Providers.Objective.Events.CollectCharacterJobEvent()
                    {
                        Count = 1,
                        Actor = actorModel
                    });

                    var eventName = "character_acquired";                
                    

                    AppsFlyerService.ProgressionCharacterUnlock(_id, _charRarity);

                    var eventData = new Dictionary<string, object>
                    {
                        {"CharacterId",_id},
                        {"Rarity",_charRarity },
                        {"Duplicate",0 }
                    };

                    PlayfabWrapper.PostCustomEvent(eventName, eventData, (data) =>
                    {
                        Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
                    }, (error) =>
                    {
                        Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
                    });
                }

                return characterModel;
            }
        }

        return null;
    }

    /// <summary>
    /// Unknown IDs are logged and ignored; UseInBattle, DieInBattle, Resurect and SellCharacter
    /// follow the same pattern.
    /// </summary>
    public void UpgradeCharacter(string _id) 
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            charactersDictionary[_id].UpgradeCharacter();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.UpgradeCharacter. Characters with id=" + _id + " not belong to player.");
        }
    }

    public void UseInBattle(string _id) 
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            charactersDictionary[_id].UseInBattle();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.UseInBattle. Characters with id=" + _id + " not belong to player.");
        }
    }

    public void DieInBattle(string _id) 
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            charactersDictionary[_id].DieInBattle();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.DieInBattle. Characters with id=" + _id + " not belong to player.");
        }
    }

    /// <summary>
    /// True when any indexed character has Level above 0; it scans the dictionary, so characters
    /// missing from it are not counted.
    /// </summary>
    public bool HasCharacterMoreThanLevel1()
    {
        foreach (var characterModel in charactersDictionary)
        {
            if (characterModel.Value.Level > 0)
            {
                return true;
            }
        }

        return false;
    }
        
    public bool HasDeadCharacter()
    {
        foreach (var characterModel in charactersDictionary)
        {
            if (characterModel.Value.IsDead())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts every non-dead character without stopping early; e.g., 5 characters with 2 dead give
    /// 3, so the result is false.
    /// </summary>
    public bool Has4NonDEadCharacter()
    {
        int _alivFoundChar = 0;

        foreach(var item in charactersDictionary)
        {
            if(!item.Value.IsDead())
            {
                _alivFoundChar++;
            }
        }

        return _alivFoundChar >= 4;
    }

    /// <summary>
    /// Counts characters whose settings rarity is Basic and returns true at 4 or more.
    /// </summary>
    public bool Has4BasicCharacters()
    {
        int _iCountOfBasis = 0;

        foreach(var item in charactersDictionary)
        {
            if(item.Value.SettingsActorModel.Rarity == ActorRarity.Basic)
            {
                _iCountOfBasis++;
            }
        }

        return _iCountOfBasis >= 4;
    }

    public void Resurect(string _id) 
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            charactersDictionary[_id].Resurrect();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.Resurect. Characters with id=" + _id + " not belong to player.");
        }
    }

    public void SellCharacter(string _id)
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            charactersDictionary[_id].SellAllDublicates();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.SellCharacter. Characters with id=" + _id + " not belong to player.");
        }
    }

    public bool HasCharacterById(string _id)
    {
        return charactersDictionary.ContainsKey(_id);
    }
 
    /// <summary>
    /// Logs an error and returns null for an unowned ID, so call HasCharacterById first when
    /// absence is expected.
    /// </summary>
    public CharacterModel GetCharacterById(string _id)
    {
        if (HasCharacterById(_id))
        {
            return charactersDictionary[_id];
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.GetCharacterById. Characters with id=" + _id + " not belong to player.");
            return null;
        }
    }

    /// <summary>
    /// Rebuilds the dictionary from Characters and calls Parsing on each accepted model. A model is
    /// skipped but left in Characters when its ID repeats an earlier one, or when settings have no
    /// actor for its ID and Level. E.g., two entries with the same ID keep only the first in the
    /// dictionary.
    /// </summary>
    public void ConvertToDictionary()
    {
        // Cleared first so that a repeated call does not throw on Add for IDs that are already
        // present.
        charactersDictionary.Clear();
        if (Characters != null)
        {
            for (int i = 0; i < Characters.Count; i++)
            {
                CharacterModel characterModel = Characters[i];
                string _id = characterModel.ID;
                if (!charactersDictionary.ContainsKey(_id))
                {
                    if (Singleton<SettingsProvider>.Instance.Actors.GetActorModelByIdAndLevel(characterModel.ID, characterModel.Level) != null)
                    {
                        characterModel.Parsing();
                        charactersDictionary.Add(_id, characterModel);
                    }
                    else
                    {
                        Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.ConvertToDictionary. Characters in list not exist in actor list");
                    }
                }
                else
                {
                    Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.UseInBattle. Characters list has dublication character");
                }
            }
        }
    }
}
