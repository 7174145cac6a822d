/*
 * Loads character and actor data from JSON strings and checks that actor data split into packs
 * adds up to a whole set. Each Add method marks the resolver as initialized and keeps a parsed
 * result only when parsing succeeds, so a failed parse leaves the earlier value in place.
 * CheckValidation is meant to run after all packs have been added: if the packs agree with the
 * counts in the first pack, it merges them into a single Actors collection and sets IsValid.
 */
using System.Collections.Generic;
using Scripts.Extensions;

public class ActorsPackResolver
{
    public CharacterCollectionList CharacterCollectionList { get; private set; }
    public ActorsCollection Actors { get; private set; }
    public bool IsInitialized { get; private set; }
    public bool IsValid { get; private set; }

    /// <summary>
    /// Packs stay here until CheckValidation merges them and are never cleared, so calling it again
    /// merges the same packs again.
    /// </summary>
    private readonly List<ActorsCollection> actorsPacks = new List<ActorsCollection>();

    public ActorsPackResolver()
    {
        IsInitialized = false;
        IsValid = false;
    }

    public void AddCharacterCollection(string json)
    {
        // Set even when parsing fails, so CheckValidation no longer treats an empty resolver as
        // valid.
        IsInitialized = true;

        CharacterCollectionList characterListCollection = null;
        if (SerializationUtils.TryParse(json, out characterListCollection))
        {
            CharacterCollectionList = characterListCollection;
        }

        UnityEngine.Debug.Log("AddCharacterCollection: " + CharacterCollectionList);
    }
    
    public void AddActors(string json)
    {
        IsInitialized = true;
        
        ActorsCollection parsedActors;
        if (SerializationUtils.TryParse(json, out parsedActors))
        {
            // The dictionary is built here for a whole collection; merged packs get theirs only in
            // CheckValidation.
            parsedActors.ConvertListToDictionary();
            Actors = parsedActors;
        }
        UnityEngine.Debug.Log("Actors: " + Actors);
    }
    
    public void AddActorsPack(string json)
    {
        IsInitialized = true;
        
        ActorsCollection parsedActors;
        if (SerializationUtils.TryParse(json, out parsedActors))
        {
            actorsPacks.Add(parsedActors);
        }
    }

    public void ConvertCharacteListToDictionary()
    {
        if (CharacterCollectionList != null)
        {
            CharacterCollectionList.ConvertListToDictionary();
            
            if (CharacterCollectionList.CharacterCollectionModelList != null)
            {
                CharacterCollectionList.CharacterCollectionModelList.Sort(delegate(CharacterCollectionModel x, CharacterCollectionModel y)
                {
                    // The negation sorts by descending SortOrder, so orders 3, 1, 2 become 3, 2,
                    // 1.
                    return -x.SortOrder.CompareTo(y.SortOrder);
                });
            }
        }
    }
    
    public void CheckValidation()
    {
        IsValid = false;
        
        // With nothing added there is nothing to check, and the resolver counts as valid.
        if (!IsInitialized)
        {
            IsValid = true;
            return;
        }
        
        if (actorsPacks.Count > 0)
        {
            // The first pack's header sets the expected totals for all packs.
            int expectedPacksCount = actorsPacks[0].PacksCount;
            int expectedCharacterCount = actorsPacks[0].AllActorsCount;
            
            int actualPackCount = 0;
            int actualCharacterCount = 0;
            List<ActorModel> listActors = new List<ActorModel>();
            Dictionary<int, bool> checkIndex = new Dictionary<int, bool>();

            foreach (var pack in actorsPacks)
            {
                // A pack whose declared count disagrees with its list ends the check with IsValid
                // false and nothing logged.
                if (pack.ActorsCount != pack.ListOfActors.Count)
                {
                    return;
                }

                actualPackCount++;
                actualCharacterCount += pack.ListOfActors.Count;
                listActors.AddRange(pack.ListOfActors);
                // Keyed by PackIndex, so repeated indexes count once: packs 0, 0, 1 with
                // PacksCount 3 give 2 keys and fail as not full.
                checkIndex[pack.PackIndex] = true;
            }
            
            if (checkIndex.Count != expectedPacksCount)
            {
                Logger.Log(LogMode.Error, LoggerLogType.Settings, "actors are not full");
                return;
            }
            
            // This catches repeats the key check misses: packs 0, 1, 1 with PacksCount 2 give 2
            // keys but 3 packs.
            if (expectedPacksCount != actualPackCount || expectedCharacterCount != actualCharacterCount)
            {
                Logger.Log(LogMode.Error, LoggerLogType.Settings, "can not deserialize actors");
                return;
            }
            
            UnityEngine.Debug.LogWarning("list: " + listActors.Count);
            // The merged result replaces any Actors set by AddActors and is described as one pack
            // holding every actor.
            Actors = new ActorsCollection();
            Actors.ListOfActors.AddRange(listActors);
            Actors.PackIndex = 0;
            Actors.PacksCount = 1;

            Actors.MaxActorsInPackCount = listActors.Count;
            Actors.AllActorsCount = listActors.Count;
            Actors.ActorsCount = listActors.Count;
            Actors.ConvertListToDictionary();

        }

        // The resolver is valid if at least one of the two data sets is present.
        if (CharacterCollectionList == null && Actors == null)
        {
            return;
        }
        
        IsValid = true;
    }
}
