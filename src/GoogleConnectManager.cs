/*
 * Signs in to Google Play Games on Android and passes the resulting server auth code to the
 * player's account manager, either to link the Google account or to log in and load progress. Each
 * public entry point checks that the Play Games app is present, activates the platform once per
 * process, stores the follow-up step in callbackRunAfterLogin, then starts a coroutine that signs
 * out, waits and authenticates. The sign-in callback and the countdown in Update race through
 * initTimer, and whichever reaches it first decides between running the stored follow-up and
 * raising a failure. Outcomes go out only through the public events, and an event with no
 * subscriber is skipped.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections;
using PlayFab;
using PlayFab.ClientModels;
using Callbacks;
using Scripts.Core.Types;
using Scripts.Services.Achievements;

public class GoogleConnectManager : MonoBehaviour, IAccounManager
{
    private const string GOOGLE_PLAY_GAMES_APP_LINK = "market://details?id=com.google.android.play.games";
	/// <summary>
	/// Seconds allowed from InitGoogle onward, so it includes the sign-out wait and the fixed
	/// three-second pause before Authenticate.
	/// </summary>
	private const float TIMER_LIMIT = 15;
    
	/// <summary>
	/// Remaining seconds of the sign-in timeout; zero means no flow is being timed.
	/// </summary>
	private float initTimer = 0;
	/// <summary>
	/// Server auth code from the latest successful sign-in, read later by LinkToServer or
	/// LoadProgressCallback.
	/// </summary>
	private string googleAuthCode;
    
	/// <summary>
	/// Static, so platform setup runs at most once per process, whichever instance or static caller
	/// gets there first.
	/// </summary>
	private static bool isActivated = false;

    /// <summary>
    /// RaiseSignInFailure compares this against LoadProgressCallback to pick which failure event to
    /// raise, so it must be set before the flow starts.
    /// </summary>
    private Callbacks.EmptyCallback callbackRunAfterLogin;
    
    //Interface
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
            return LocalizationProvider.GetString(StringKey.GOOGLE);
        }

    }
    
    //initialization
    private void Start()
    {        
        Activate();
    }
        
    public static void Activate()
    {
        // While the Play Games app is missing, the flag stays false, so a later call can still
        // activate after installation.
        if (!isActivated && IsGooglePlayServiceInstalled())
        {
            isActivated = true;
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .RequestEmail()
                .RequestServerAuthCode(false)
                .RequestIdToken()
                .Build();

            GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
            // recommended for debugging:
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
            // Activate the Google Play Games platform
            GooglePlayGames.PlayGamesPlatform.Activate();
        }
    }
    
    /// <summary>
    /// Asks the Android package manager for a launch intent of the Play Games package; a null
    /// intent and a caught exception both give false.
    /// </summary>
    public static bool IsGooglePlayServiceInstalled()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject appIntent = null;

        try
        {
            appIntent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.google.android.play.games");
        }
        catch (Exception e)
        {
            Debug.Log("exception" + e.Message);
        }

        return appIntent != null;
    }

	public void StartConnect()
	{
        if (IsGooglePlayServiceInstalled())
        {
            Activate();
            // Set before InitGoogle so both a successful sign-in and a timeout know which flow is
            // running.
            callbackRunAfterLogin = LinkToServer;
            InitGoogle();
        }
        else
        {
            ShowInstallGooglePopup();
        }
    }

    public void LoadProgressFromAccount()
    {
        if (IsGooglePlayServiceInstalled())
        {
            Activate();
            callbackRunAfterLogin = LoadProgressCallback;
            InitGoogle();
        }
        else
        {
            ShowInstallGooglePopup();
        }
    }

    private void ShowInstallGooglePopup()
    {
        // Both buttons end with OnFailLinkToCallback and a null error, including when reached from
        // LoadProgressFromAccount; confirming also opens the store page first.
        MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.REQUIRE_GPG_TITLE), LocalizationProvider.GetString(StringKey.REQUIRE_GPG_DESC), () => {
            Application.OpenURL(GOOGLE_PLAY_GAMES_APP_LINK);

            if (OnFailLinkToCallback != null)
            {
                OnFailLinkToCallback(this, null);
            }
        }, LocalizationProvider.GetString(StringKey.OK), () => {
            if (OnFailLinkToCallback != null)
            {
                OnFailLinkToCallback(this, null);
            }
        }, LocalizationProvider.GetString(StringKey.CANCEL));
    }

    public void Unlink()
    {
        UnlinkFromAccount();
    }

    private void InitGoogle()
    {
        // Arming the timer here lets Update start counting down on the next frame.
        initTimer = TIMER_LIMIT;
        StartCoroutine(StartGoogleAuthentication());
    }

    private IEnumerator StartGoogleAuthentication()
    {
        yield return null;

        // Signing out and waiting until the session clears means Authenticate always starts from a
        // signed-out state.
        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        }

        while (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            yield return null;
        }

        yield return new WaitForSeconds(3);

        // Sign in with Google Play Games
        Social.localUser.Authenticate((success) =>
        {
            if (success == true)
            {
                // Stored before OnInitComplete, which may still return early if the timeout
                // already fired.
                googleAuthCode = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
                OnInitComplete();
            }
            else
            {
                RaiseSignInFailure();
            }
        });
    }

    private void OnInitComplete()
    {
        // When Update has already counted the timer down to zero, the late sign-in result is
        // dropped, because the timeout has already raised the failure event. Setting the timer
        // to zero then stops Update from also reporting a timeout after a success.
        if (initTimer <= 0)
        {
            return;
        }

        initTimer = 0;
        if (callbackRunAfterLogin != null)
        {
            callbackRunAfterLogin();
        }
    }

    public void LinkToServer()
    {
        // The PlayFab error from a failed link is passed on unchanged to OnFailLinkToCallback
        // subscribers.
        PlayerData.Instance.AccountManager.LinkWithGoogle(googleAuthCode, OnSuccessLinkGoogleToAccount, OnFailLinkGoogleToAccount);        
    }

    void OnSuccessLinkGoogleToAccount()
    {
        // Runs after the link succeeds, when the Google account is signed in.
        AchievementManager.SendComplitedAchievementsToSocialNetwork();

        if (OnSuccessLinkToCallback != null)
        {
            OnSuccessLinkToCallback(this);
        }
    }

    private void OnFailLinkGoogleToAccount(PlayFabError _error)
    {
        if (OnFailLinkToCallback != null)
        {
            OnFailLinkToCallback(this, _error);
        }
    }

    private void UnlinkFromAccount()
    {
        PlayerData.Instance.AccountManager.UnlinkFromGoogle(OnSuccessUnlinkGoogleFromAccount, OnFailUnlinkGoogleFromAccount);
    }

    void OnSuccessUnlinkGoogleFromAccount()
    {
        if (OnSuccessUnlinkFromCallback != null)
        {
            OnSuccessUnlinkFromCallback(this);
        }
    }

    private void OnFailUnlinkGoogleFromAccount(PlayFabError _error)
    {
        if (OnFailUnlinkFromCallback != null)
        {
            OnFailUnlinkFromCallback(this, _error);
        }
    }

    private void LoadProgressCallback()
    {
        AchievementManager.SendComplitedAchievementsToSocialNetwork();

        // The error argument is dropped, because OnFailLoadAccountCallback carries only the
        // sender.
        PlayerData.Instance.AccountManager.LoginWithGoogle(googleAuthCode, result => {
            if (OnSuccessLoadAccounCallback != null)
            {
                OnSuccessLoadAccounCallback(this);
            }
        }, error => {
            if (OnFailLoadAccountCallback != null)
            {
                OnFailLoadAccountCallback(this);
            }
        });
    }

    private void RaiseSignInFailure()
    {
        // Delegate equality compares target and method, so this matches only when
        // LoadProgressFromAccount set the field; any other value, including null, falls through to
        // the link failure event.
        if (callbackRunAfterLogin == (Callbacks.EmptyCallback)LoadProgressCallback)
        {
            if (OnFailLoadAccountCallback != null)
            {
                OnFailLoadAccountCallback(this);
            }
        }
        else if (OnFailLinkToCallback != null)
        {
            OnFailLinkToCallback(this, null);
        }
    }

	private void Update()
	{
		// The timeout reports through the failure event of the flow in progress. With a 15-second
		// limit and 60 frames per second, it fires after about 900 frames.
		if (initTimer > 0)
		{
			initTimer -= Time.deltaTime;
			if (initTimer <= 0)
			{
				// Clamping to zero marks the flow finished, so a sign-in result arriving later
				// returns early in OnInitComplete.
				initTimer = 0;
                RaiseSignInFailure();
			}
		}
	}
}
