/*
 * Describes one character collection with its member character IDs and works out its unlock state
 * from the player's owned characters. It fetches the remote photo through a coroutine that the
 * caller's MonoBehaviour runs, and it caches the loaded texture on the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scripts.Core.Types;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class CharacterCollectionModel
{
    public string CollectionID;
    public string RemotePhotoURL;
    public string YoutubeChanelUrl;
    public string Name;
    public int SortOrder;
    public CharacterCollectionType Type;
    public List<string> CharacterList;
        
    private Texture2D cachedPhotoTexture2D;
        
    /// <summary>
    /// A collection is unlocked when every listed character is owned; with a null or empty
    /// CharacterList both counters are 0, so it counts as unlocked.
    /// </summary>
    public bool IsUnlocked => AllCharacterInCollectionCounter == UnlockedCounter;
    public int AllCharacterInCollectionCounter => CharacterList != null ? CharacterList.Count : 0;
    public int UnlockedCounter
    {
        get
        {
            int unlockedCount = 0;
            // Each ID is checked separately, so a duplicated ID in CharacterList is counted once
            // per occurrence.
            for (int i = 0; i < AllCharacterInCollectionCounter; i++)
            {
                string characterId = CharacterList[i];
                if (Singleton<PlayerData>.Instance.DataModel.Characters.HasCharacterById(characterId))
                {
                    unlockedCount++;
                }
            }

            return unlockedCount;
        }
    }
    public string CharacterCollectionTypeName
    {
        get
        {
            // Any type other than Tubers falls back to the squaddies label.
            switch (Type)
            {
                case CharacterCollectionType.Tubers:
                    return LocalizationProvider.GetString(StringKey.COLLECTION_TUBERS);
            }
            return LocalizationProvider.GetString(StringKey.COLLECTION_SQUADDIES);
        }
    }

    public Texture2D LocalTexture => ResourcesManager.GetYoutubersTexture(LocalTextureName);
    /// <summary>
    /// The local texture's resource name is just the collection ID.
    /// </summary>
    public string LocalTextureName => $"{CollectionID}";

    public void LoadPhoto(MonoBehaviour _mono, Action<Texture2D> _onLoad = null)
    {
        // A cached texture is returned at once; otherwise the download starts on the given
        // MonoBehaviour, and the callback fires after the request ends.
        if (cachedPhotoTexture2D != null)
        {
            _onLoad?.Invoke(cachedPhotoTexture2D);
        }
        else
        {
            _mono.StartCoroutine(LoadTexture(_mono, _onLoad));
        }
    }
        
    private IEnumerator LoadTexture(MonoBehaviour mono, Action<Texture2D> _onLoad = null)
    {
        UnityWebRequest wwwTexture = UnityWebRequestTexture.GetTexture(RemotePhotoURL);
        yield return wwwTexture.SendWebRequest();
            
        Texture2D texture2D = null;
            
        // Content is read only when the request had neither an HTTP nor a network error.
        if (!wwwTexture.isHttpError && !wwwTexture.isNetworkError)
        {
            texture2D = DownloadHandlerTexture.GetContent(wwwTexture);
        }

        // On failure null is cached and passed to the callback, so the next LoadPhoto call
        // downloads again.
        cachedPhotoTexture2D = texture2D;
        _onLoad?.Invoke(texture2D);
    }
        
    private string GetFullPathToFile(string fileName)
    {
        return $"{Application.persistentDataPath}/{fileName}";
    }
}
