/// <summary>
/// Game Center account for the account panel, which keeps its button hidden. Game Center is not
/// part of this build, so no player is signed in and every request ends in its failure callback.
/// </summary>
public class GameCenterConnectManager : UnityEngine.MonoBehaviour, IAccounManager
{
    public event Callbacks.IAccounManagerCallback OnSuccessLinkToCallback;
    public event Callbacks.IAccounManagerErrorCallback OnFailLinkToCallback;

    public event Callbacks.IAccounManagerCallback OnSuccessUnlinkFromCallback;
    public event Callbacks.IAccounManagerErrorCallback OnFailUnlinkFromCallback;

    public event Callbacks.IAccounManagerCallback OnSuccessLoadAccounCallback;
    public event Callbacks.IAccounManagerCallback OnFailLoadAccountCallback;

    public string Name
    {
        get
        {
            return LocalizationProvider.GetString(StringKey.GAME_CENTER);
        }
    }

    public void StartConnect()
    {
        Logger.Log(LogMode.Warning, LoggerLogType.Playfab, "game center: not signed in");
        if (OnFailLinkToCallback != null)
        {
            OnFailLinkToCallback(this, null);
        }
    }

    public void Unlink()
    {
        if (OnFailUnlinkFromCallback != null)
        {
            OnFailUnlinkFromCallback(this, null);
        }
    }

    public void LoadProgressFromAccount()
    {
        Logger.Log(LogMode.Warning, LoggerLogType.Playfab, "game center: not signed in");
        if (OnFailLoadAccountCallback != null)
        {
            OnFailLoadAccountCallback(this);
        }
    }
}
