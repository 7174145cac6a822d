/*
 * Keeps the player's save model and syncs it between encrypted PlayerPrefs and the server account
 * held by AccountManager. Login first loads local prefs, creating and saving a fresh model if none
 * could be read. It then logs in with the model's access token, checks the app version, and only
 * when no update is needed pulls remote user data, merges entries newer than the last local save,
 * and saves everything back. Every save writes locally and stamps the time before any remote
 * write. Remote writes are skipped while the user is not logged in, and character entries go to
 * the server in batches.
 */
using System;
using Scripts.Extensions;

public class PlayerData : Scripts.Core.Types.Singleton<PlayerData>
{
    /// <summary>
    /// PlayerPrefs key for the encrypted seconds value of the last local save; LoadAllLocalData
    /// reads it back into lastUpdatedLocalData.
    /// </summary>
    private const string LAST_DATA_UPDATE_TIME_KEY = "LAST_DATA_UPDATE_TIME";

    private readonly AccountManager accountManager = new AccountManager();
    
    private PlayerDataModel dataModel;

    public PlayerData()
    {
    }

    public event Action LoadAllLocalDataEvent;
    
    /// <summary>
    /// Stays MinValue until local data is loaded or saved, so without a local timestamp every
    /// remote entry counts as newer.
    /// </summary>
    private DateTime lastUpdatedLocalData = DateTime.MinValue;
    
    /// <summary>
    /// Batch size for remote character saves; for example 23 character entries are sent as batches
    /// of 10, 10 and 3.
    /// </summary>
    private const int MAX_COUNT_CHARACTERS_TO_SAVE = 10;
    
    public AccountManager AccountManager
    {
        get { return accountManager; }
    }

    public PlayerDataModel DataModel
    {
        get { return dataModel; }
    }

    /// <summary>
    /// _onLoginOk runs only after a successful login whose version check reports no new app is
    /// needed; when an update is needed, neither callback is called.
    /// </summary>
    public void LoginToPlayfab(Callbacks.LoginResultCallbackCallback _onLoginOk, Callbacks.EmptyCallback _onLoginFailed)
    {
        LoadAllLocalData();
        // dataModel is still null here when there is no "##COMMON" key or when parsing threw
        // before the model was assigned.
        if (dataModel == null)
        {
            Logger.Log(LogMode.Warning, LoggerLogType.GamePlay, "no player data, create new");
            dataModel = new PlayerDataModel();
            dataModel.FirstStartInitialization();
            SaveLocal();
            SaveCharactersDictionaryLocal();
            accountManager.LocalAccountLoaded();
        }

        // The login uses the access token stored in the model, which is why a model must exist
        // before this call.
        AccountManager.CustomClientLogin(dataModel.AccessToken,
            result =>
            {
                Scripts.Core.Types.SingletonMonoBehaviour<Scripts.Services.ForceUpdate.ForceUpdateService>.Instance.
                    CheckAppVersion(
                        needLoadNewApp =>
                        {
                            if (!needLoadNewApp)
                            {
                                if (result.NewlyCreated)
                                {
                                    Logger.Log(LogMode.Warning, LoggerLogType.Playfab, "new user created!");
                                }

                                accountManager.SetupAccountInfo(result.InfoResultPayload.AccountInfo);
                                // The remote load is asynchronous, so _onLoginOk runs before
                                // remote data has been merged and saved.
                                LoadUserRemoteDataAndSave();

                                if (_onLoginOk != null)
                                {
                                    _onLoginOk(result);
                                }
                            }
                        },
                        false);
            }, error =>
                {
                    Logger.Log(LogMode.Error, LoggerLogType.Playfab, "can not login ", error);

                    if (_onLoginFailed != null)
                    {
                        _onLoginFailed();
                    }
                });
    }

    /// <summary>
    /// Wraps LoginToPlayfab so callers that do not need the login result can pass a parameterless
    /// success callback.
    /// </summary>
    public void Relogin(Callbacks.EmptyCallback _onLoginOk, Callbacks.EmptyCallback _onLoginFailed)
    {
        LoginToPlayfab(_loginResult =>
            {
                if (_onLoginOk != null)
                {
                    _onLoginOk();
                }
            },
            _onLoginFailed
        );
    }

    /// <summary>
    /// With forceLoadAllRemoteData the model is replaced by an empty one and every remote entry is
    /// applied. Otherwise only entries whose LastUpdated is later than lastUpdatedLocalData are
    /// merged into the current model.
    /// </summary>
    public void LoadUserRemoteDataAndSave(bool forceLoadAllRemoteData = false)
    {
        AccountManager.GetCurrentUserData(userData =>
        {
            if (forceLoadAllRemoteData)
            {
                dataModel = new PlayerDataModel();
            }

            if (userData != null)
            {
                foreach (var serverData in userData)
                {
                    if (serverData.Value.LastUpdated > lastUpdatedLocalData || forceLoadAllRemoteData)
                    {
                        // Each key is applied on its own as a one-entry dictionary, with the
                        // current model passed in as the base to update.
                        dataModel = PlayerDataModel.LoadFromDict(
                            new System.Collections.Generic.Dictionary<string, string> {{serverData.Key, serverData.Value.Value}},
                            dataModel);
                    }
                }
            }

            // SaveAll stamps a new local save time, so later merges compare against this moment.
            // On a fetch error nothing is saved and RemoteAccountLoaded is not called.
            SaveAll();
            accountManager.RemoteAccountLoaded();
        }, error =>
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "LoadUserRemoteDataAndSave fail ", error);
        });
    }
    
    public void GetAccountInfo(Callbacks.AccountInfoCallback _accountInfoCallback, Callbacks.PlayFabErrorCallback _errorCallback = null)
    {
        AccountManager.GetAccountInfo(_result =>
        {
            // Refreshes AccountManager's stored account info before handing the result to the
            // caller.
            accountManager.SetupAccountInfo(_result.AccountInfo);
            if (_accountInfoCallback != null)
            {
                _accountInfoCallback(_result);
            }
        }, _error =>
        {
            if (_errorCallback != null)
            {
                _errorCallback(_error);
            }
        });
    }
    
    private void LoadAllLocalData()
    {
        UnityEngine.Debug.LogWarning("LoadAllLocalData");
        // "##COMMON" serves as the marker that any local save exists; without it the method
        // returns, leaving dataModel unchanged and raising no event.
        if (!UnityEngine.PlayerPrefs.HasKey("##COMMON"))
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Parsing, "no player prefs, return");
            return;
        }

        try
        {
            System.Collections.Generic.Dictionary<string, string> dataToParse = new System.Collections.Generic.Dictionary<string, string>
            {
                {"##COMMON", PlayerPrefsEncryptor.Decrypt(UnityEngine.PlayerPrefs.GetString("##COMMON"))},
                {"##PARCELS", PlayerPrefsEncryptor.Decrypt(UnityEngine.PlayerPrefs.GetString("##PARCELS"))},
                {"##ACHIEVEMENTS", PlayerPrefsEncryptor.Decrypt(UnityEngine.PlayerPrefs.GetString("##ACHIEVEMENTS"))},
                {"##ESPORTS", PlayerPrefsEncryptor.Decrypt(UnityEngine.PlayerPrefs.GetString("##ESPORTS"))},
                {"##ESPORTS_RAITING", PlayerPrefsEncryptor.Decrypt(UnityEngine.PlayerPrefs.GetString("##ESPORTS_RAITING"))},
                {"##USED_REDEEMS", PlayerPrefsEncryptor.Decrypt(UnityEngine.PlayerPrefs.GetString("##USED_REDEEMS"))},
                {"##ACTIVE_JOBS", PlayerPrefsEncryptor.Decrypt(UnityEngine.PlayerPrefs.GetString("##ACTIVE_JOBS"))}
            };
            // Defaults to 1 so "##CHARACTERS_0" is still read when no count was stored; a count of
            // 3 reads "##CHARACTERS_0" to "##CHARACTERS_2".
            int completedIdsCount = UnityEngine.PlayerPrefs.GetInt("##DICT_CHARACTERS_COUNT", 1);
            for (int i = 0; i < completedIdsCount; i++)
            {
                string keyName = string.Format("{0}{1}", "##CHARACTERS_", i);
                dataToParse.Add(keyName, PlayerPrefsEncryptor.Decrypt(UnityEngine.PlayerPrefs.GetString(keyName)));
            }

            dataModel = PlayerDataModel.LoadFromDict(dataToParse, null);
            // The parsed timestamp becomes the baseline that LoadUserRemoteDataAndSave compares
            // against each remote entry's LastUpdated.
            lastUpdatedLocalData = TimeUtil.LongToTime(long.Parse(PlayerPrefsEncryptor.Decrypt(UnityEngine.PlayerPrefs.GetString(LAST_DATA_UPDATE_TIME_KEY, "0"))));
            // These notifications run only if every earlier step succeeded. If the timestamp step
            // throws, the new model stays assigned but no notification is sent.
            this.accountManager.LocalAccountLoaded();
            LoadAllLocalDataEvent.SafeInvoke();
        }
        catch (Exception exc)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "can not parse player data from playerprefs ", exc.StackTrace, exc.Data);
        }
    }
    
    /// <summary>
    /// Writes only to PlayerPrefs and never touches the server.
    /// </summary>
    public void SaveLocalData()
    {
        SaveLocal(PlayerDataModel.SavePlayerToSave(dataModel));
        SaveCharactersDictionaryLocal(PlayerDataModel.CharacterDictionaryToSave(dataModel));
    }
    /// <summary>
    /// Each half writes locally first and then writes remotely only if the user is logged in.
    /// </summary>
    public void SaveAll()
    {
        SaveRemoteData();
        SaveCharactersDataRemote();
    }
    private void SaveRemoteData()
    {
        System.Collections.Generic.Dictionary<string, string> dictToSave = PlayerDataModel.SavePlayerToSave(dataModel);
        SaveLocal(dictToSave);

        if (!AccountManager.UserLogedIn)
        {
            UnityEngine.Debug.Log("Skip saving player");
            return;
        }
        
        SaveRemoteData(dictToSave);
    }
    
    private void SaveCharactersDataRemote()
    {
        var dictToSave = PlayerDataModel.CharacterDictionaryToSave(dataModel);
        SaveCharactersDictionaryLocal(dictToSave);
        
        if (!AccountManager.UserLogedIn)
        {
            UnityEngine.Debug.Log("Skip saving characters");
            return;
        }

        // Character entries are sent in chunks of at most MAX_COUNT_CHARACTERS_TO_SAVE, one
        // SetUserData call per chunk.
        var toSaveCurrent = new System.Collections.Generic.Dictionary<string, string>();
        foreach( var item in dictToSave )
        {
            toSaveCurrent.Add(item.Key, item.Value);
            if (toSaveCurrent.Count >= MAX_COUNT_CHARACTERS_TO_SAVE)
            {
                SaveRemoteData(toSaveCurrent);
                toSaveCurrent = new System.Collections.Generic.Dictionary<string, string>();
            }
        }
        // Sends the final partial chunk; when it is empty, the Count check in SaveRemoteData drops
        // it.
        SaveRemoteData(toSaveCurrent);
    }

    private void SaveRemoteData(System.Collections.Generic.Dictionary<string, string> dictToSave)
    {
        // Skips empty batches, which arise when the character count is an exact multiple of the
        // batch size.
        if (dictToSave.Count == 0)
        {
            return;
        }
        
        // Failures are only logged, with no retry, so local prefs may hold data the server lacks.
        AccountManager.SetUserData(dictToSave,
                    error =>
                    {
                        Logger.Log(LogMode.Error, LoggerLogType.Playfab, "can not save player data ", error);
                    });
                
        //Сохраняем баланс
        if (dictToSave.ContainsKey("##COMMON"))
        {
            AccountManager.SaveVirtualCurrencyToServer(dataModel.Cash, null, null);
        }
    }
    
    public void SaveCharactersDictionaryLocal()
    {
        SaveCharactersDictionaryLocal(PlayerDataModel.CharacterDictionaryToSave(dataModel));
    }
    
    public void SaveLocal()
    {
        SaveLocal(PlayerDataModel.SavePlayerToSave(dataModel));
    }

    private void SaveLocal(System.Collections.Generic.Dictionary<string, string> dictToSave)
    {
        foreach (System.Collections.Generic.KeyValuePair<string, string> pair in dictToSave)
        {
            UnityEngine.PlayerPrefs.SetString(pair.Key, PlayerPrefsEncryptor.Encrypt(pair.Value));
        }

        // Each local write refreshes the saved timestamp before the prefs are flushed to disk.
        SaveLastUpdateTime();
        UnityEngine.PlayerPrefs.Save();
    }
    
    /// <summary>
    /// The stored count covers only keys containing "##CHARACTERS_", and reload reads keys numbered
    /// 0 to count-1. The character keys must therefore be numbered consecutively from 0 to load
    /// back.
    /// </summary>
    private void SaveCharactersDictionaryLocal(System.Collections.Generic.Dictionary<string, string> dictToSave)
    {
        int charactersCounter = 0;
        foreach (System.Collections.Generic.KeyValuePair<string, string> pair in dictToSave)
        {
            UnityEngine.PlayerPrefs.SetString(pair.Key, PlayerPrefsEncryptor.Encrypt(pair.Value));
            if (pair.Key.Contains("##CHARACTERS_"))
            {
                charactersCounter++;
            }
        }
            
        UnityEngine.PlayerPrefs.SetInt("##DICT_CHARACTERS_COUNT", charactersCounter);
        SaveLastUpdateTime();
        UnityEngine.PlayerPrefs.Save();
    }
    
    private void SaveLastUpdateTime()
    {
        // Updates the in-memory baseline as well, so the remote merge in the same session compares
        // against this save.
        lastUpdatedLocalData = TimeUtil.UtcNow;
        long utcTime = TimeUtil.GetTimeFromDateInSeconds(lastUpdatedLocalData);
        UnityEngine.PlayerPrefs.SetString(LAST_DATA_UPDATE_TIME_KEY, PlayerPrefsEncryptor.Encrypt(utcTime.ToString()));
    }
}
