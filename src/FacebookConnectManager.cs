/// <summary>
/// Facebook sign-in for the account panel. No Facebook SDK is part of the game, so no player is
/// ever signed in and loading progress always fails.
/// </summary>
public class FacebookConnectManager : UnityEngine.MonoBehaviour, IAccounManager
{
    private const string FACEBOOK_NAME = "Facebook";

    public event Callbacks.IAccounManagerCallback OnFailLoadAccountCallback;

    public string Name
    {
        get
        {
            return FACEBOOK_NAME;
        }
    }

    public void LoadProgressFromAccount()
    {
        Logger.Log(LogMode.Warning, LoggerLogType.Playfab, "facebook: not signed in");
        if (OnFailLoadAccountCallback != null)
        {
            OnFailLoadAccountCallback(this);
        }
    }
}
