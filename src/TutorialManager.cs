/*
 * Tracks the player's progress through the main tutorial and several side tutorials, and starts
 * the matching step object. The main tutorial is a chain of numbered steps, 1 to 6, and the index
 * of the last finished step is saved in PlayerPrefs. The esport step 2, store, jobs and XP
 * tutorials each keep an int flag that is read from PlayerPrefs the first time it is needed.
 * StartAvailableTutorial picks at most one tutorial to start, and StartTutorial stores it in the
 * shared Step field. CheckToSendTutorialEvent uses a PlayerPrefs flag so that each analytics event
 * is sent only once per device.
 */
using System;
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Services.LevelRestrictions;
using Scripts.Tutorial;
using Scripts.Services.AppsFlyer;
using Scripts.Extensions;

public static class TutorialManager
{
    /// <summary>
    /// Each value is both the analytics event name and, in CheckToSendTutorialEvent, the
    /// PlayerPrefs key that records whether that event was already sent.
    /// </summary>
    public const string tutorial_started = "tutorial_started";
    public const string tutorial_levelroll_started = "tutorial_levelroll_started";
    public const string tutorial_levelroll_ended = "tutorial_levelroll_ended";
    public const string tutorial_squadselect_started = "tutorial_squadselect_started";
    public const string tutorial_squadselect_ended = "tutorial_squadselect_ended";
    public const string tutorial_gacha_started = "tutorial_gacha_started";
    public const string tutorial_gacha_ended = "tutorial_gacha_ended";
    public const string tutorial_squad_filled = "tutorial_squad_filled";
    public const string tutorial_gameplay_started = "tutorial_gameplay_started";
    public const string tutorial_gameplay_ended = "tutorial_gameplay_ended";
    public const string tutorial_revived = "tutorial_revived";
    public const string tutorial_revive_waited = "tutorial_revive_waited";
    public const string tutorial_upgraded = "tutorial_upgraded";
    public const string tutorial_returned_to_map = "tutorial_returned_to_map";
    public const string tutorial_entered_stage_building = "tutorial_entered_stage_building";
    public const string tutorial_played_once = "tutorial_played_once";
    public const string tutorial_firstplay_complete = "tutorial_firstplay_complete";
    public const string tutorial_secondplay_complete = "tutorial_secondplay_complete";
    public const string tutorial_returned = "tutorial_returned";
    public const string tutorial_mall_clicked = "tutorial_mall_clicked";
    public const string tutorial_office_clicked = "tutorial_office_clicked";
    public const string tutorial_roll_clicked = "tutorial_roll_clicked";
    public const string tutorial_roll_next_clicked = "tutorial_roll_next_clicked";
    public const string tutorial_squaddie4_selected = "tutorial_squaddie4_selected";
    public const string tutorial_squadbonus_clicked = "tutorial_squadbonus_clicked";
    public const string tutorial_squadbonus_selected = "tutorial_squadbonus_selected";
    public const string tutorial_gacha_button_clicked = "tutorial_gacha_button_clicked";
    public const string tutorial_parcel_tapped1 = "tutorial_parcel_tapped1";
    public const string tutorial_parcel_tapped2 = "tutorial_parcel_tapped2";
    public const string tutorial_parcel_tapped3 = "tutorial_parcel_tapped3";
    public const string tutorial_home_clicked = "tutorial_home_clicked";
    public const string tutorial_revive_char_clicked = "tutorial_revive_char_clicked";
    public const string tutorial_revive_button_clicked = "tutorial_revive_button_clicked";
    public const string tutorial_revive_purchased = "tutorial_revive_purchased";
    public const string tutorial_upgrade_char_clicked = "tutorial_upgrade_char_clicked";
    public const string tutorial_char_info_opened = "tutorial_char_info_opened";
    public const string tutorial_upgrade_button_clicked = "tutorial_upgrade_button_clicked";
    public const string tutorial_upgrade_confirmed = "tutorial_upgrade_confirmed";
    public const string tutorial_completed = "tutorial_completed";
    public const string tutorial_jobs_started = "tutorial_jobs_started";
    public const string tutorial_jobs_clicked = "tutorial_jobs_clicked";
    public const string tutorial_jobs_claimed = "tutorial_jobs_claimed";
    public const string tutorial_jobs_completed = "tutorial_jobs_completed";
    public const string tutorial_xp_started = "tutorial_xp_started";
    public const string tutorial_xp_completed = "tutorial_xp_completed";

    /// <summary>
    /// States of esport step 2 kept in tutorialStep2Current and saved under
    /// TUTORIAL_STEP2_CURRENT_PREFS_KEY. When nothing is saved, the state is read as Ready.
    /// </summary>
    public const string TUTORIAL_STEP2_UNDEFFINED = "Undeffined";
    public const string TUTORIAL_STEP2_READY = "Ready";
    public const string TUTORIAL_STEP2_STARTED = "Started";
    public const string TUTORIAL_STEP2_COMPLETED = "Completed";

    private const string PREFS_KEY = "@@tutorial";
    private const string TUTORIAL_XP_PREFS_KEY = "@@tutorialXp";
    private const string TUTORIAL_JOBS_PREFS_KEY = "@@tutorialJobs";
    private const string TUTORIAL_STORE_PREFS_KEY = "@@tutorialStore";
    private const string TUTORIAL_STEP2_PREFS_KEY = "@@tutorialStep2";
    private const string TUTORIAL_STEP2_CURRENT_PREFS_KEY = "@@tutorialStep2Current";
    private const string TUTORIAL_STEP2_TIME_PREFS_KEY = "@@tutorialStep2Time";

    /// <summary>
    /// IsMainTutorialCompleted compares the saved step index with this value. 6 is the highest
    /// index GetIndex returns, so only finishing TutorialStep6 makes the check pass.
    /// </summary>
    private const int LAST_TUTORIAL_ID_THAT_LOCKS_DAILY_REWARD = 6;
    /// <summary>
    /// Index of the last finished main step. 0 means either nothing is finished or the value has
    /// not been read yet.
    /// </summary>
    private static int complitedTutorial;
    /// <summary>
    /// Cached flags for the side tutorials. -1 means the flag has not been read from PlayerPrefs
    /// yet, 0 means not shown, and 1 means shown or finished.
    /// </summary>
    private static int tutorialStep2Showed = -1;
    private static int tutorialStoreShowed = -1;
    private static int tutorialJobsShowed = -1;
    private static int tutorialXpShowed = -1;

    /// <summary>
    /// The step that is running now. StartTutorial replaces it without stopping the previous one.
    /// </summary>
    public static BaseTutorialStep Step;

    public static string tutorialStep2Current { get; private set; }
    public static bool IsTutorialStep2ForceStart { get; private set; }
    public static bool AlreadyShownInSessionStep1 { get; private set; }
    public static bool IsJobTutorial { get; private set; }
    public static bool IsXpTutorial { get; private set; }

    /// <summary>
    /// Raised after each main step's index has been saved. Unlike JobTutoriaCompleteEvent, it is a
    /// plain public field.
    /// </summary>
    public static Action TutorialStepCompleteEvent;
    public static event Action JobTutoriaCompleteEvent;

    /// <summary>
    /// The flag is written and saved before the event is posted to PlayFab and AppsFlyer, so a
    /// repeat call with the same name only logs, even within the same session.
    /// </summary>
    public static void CheckToSendTutorialEvent(string tutorialEvent)
    {
        int tutorialSend = UnityEngine.PlayerPrefs.GetInt(tutorialEvent, 0);

        if (tutorialSend == 0)
        {
            UnityEngine.PlayerPrefs.SetInt(tutorialEvent, 1);
            UnityEngine.PlayerPrefs.Save();
            PlayfabWrapper.PostCustomEvent(tutorialEvent, new Dictionary<string, object>());
            AppsFlyerService.TutorialEvent(tutorialEvent);
            UnityEngine.Debug.LogWarning("Send tutorial event: " + tutorialEvent);
        }
        else
        {
            UnityEngine.Debug.LogWarning("Tutorial event already sent: " + tutorialEvent);
        }
    }

    /// <summary>
    /// All three conditions must hold: the player is logged in, has no display name, and has four
    /// characters that pass Has4NonDEadCharacter; the Esport building must also pass its location
    /// restriction. The session flag set here is not persisted, so after a restart the tutorial can
    /// be offered again.
    /// </summary>
    public static bool CheckToStartESportTutorial()
    {
        if (AccountManager.UserLogedIn && string.IsNullOrEmpty(Singleton<PlayerData>.Instance.AccountManager.DisplayName)
            && Singleton<PlayerData>.Instance.DataModel.Characters.Has4NonDEadCharacter()
            && BaseRestriction.PassRestriction(RestrictionType.Location, BuildingID.Esport))
        {
            StartTutorial(new TutorialStepEsport());
            AlreadyShownInSessionStep1 = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Marks step 2 as shown in memory only. The flag is saved to PlayerPrefs in
    /// CompleteESportStep2Tutorial, so a restart before completion shows it again.
    /// </summary>
    public static bool CheckToStartESportStep2Tutorial()
    {
        if (tutorialStep2Showed < 0)
        {
            tutorialStep2Showed = UnityEngine.PlayerPrefs.GetInt(TUTORIAL_STEP2_PREFS_KEY, 0);
            tutorialStep2Current = UnityEngine.PlayerPrefs.GetString(TUTORIAL_STEP2_CURRENT_PREFS_KEY, TUTORIAL_STEP2_READY);
        }

        if (tutorialStep2Showed == 0)
        {
            tutorialStep2Showed = 1;
            StartTutorial(new TutorialStepEsport2());
            return true;
        }
        return false;
    }

    /// <summary>
    /// This reads PlayerPrefs only when the cache is not yet loaded. It resumes step 2 only when a
    /// session left it Started but not completed.
    /// </summary>
    public static bool CheckForceStartESportStep2Tutorial()
    {
        // Reset on every call, so the flag reports only whether this call forced a start.
        IsTutorialStep2ForceStart = false;
        if (tutorialStep2Showed < 0)
        {
            tutorialStep2Showed          = UnityEngine.PlayerPrefs.GetInt(TUTORIAL_STEP2_PREFS_KEY, 0);
            tutorialStep2Current = UnityEngine.PlayerPrefs.GetString(TUTORIAL_STEP2_CURRENT_PREFS_KEY, TUTORIAL_STEP2_READY);
        }
        // Started is written by StartESport. This branch therefore resumes only a step 2 that
        // reached StartESport but never reached CompleteESportStep2Tutorial.
        if (tutorialStep2Showed == 0 && tutorialStep2Current == TUTORIAL_STEP2_STARTED)
        {
            tutorialStep2Showed = 1;
            IsTutorialStep2ForceStart = true;
            StartTutorial(new TutorialStepEsport2());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stores the absolute end time, now plus duration, as an invariant-culture string, so that
    /// GetESportTime can recompute the time left after a restart.
    /// </summary>
    public static void StartESport(float duration)
    {
        tutorialStep2Current = TUTORIAL_STEP2_STARTED;
        UnityEngine.PlayerPrefs.SetString(TUTORIAL_STEP2_CURRENT_PREFS_KEY, tutorialStep2Current);
        UnityEngine.PlayerPrefs.SetString(TUTORIAL_STEP2_TIME_PREFS_KEY, TimeUtil.UtcNow.AddSeconds(duration).ToString(System.Globalization.CultureInfo.InvariantCulture));
        UnityEngine.PlayerPrefs.Save();
    }

    public static int GetESportTime()
    {
        string savedTime = UnityEngine.PlayerPrefs.GetString(TUTORIAL_STEP2_TIME_PREFS_KEY, string.Empty);
        // Used when nothing is saved, so the full TUTORIAL_ESPORT_TIME is reported as remaining.
        DateTime endTime = TimeUtil.UtcNow.AddSeconds(PublicVariables.TUTORIAL_ESPORT_TIME);
        if (!string.IsNullOrEmpty(savedTime))
        {
            // If parsing fails, TryParse sets endTime to DateTime.MinValue, and the result is then
            // treated as overdue.
            DateTime.TryParse(savedTime, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out endTime);
        }
        // TotalSeconds is the whole remaining time truncated to seconds. For 90 s left this
        // returns 90, and an overdue time gives a negative result.
        return (int)(endTime - TimeUtil.UtcNow).TotalSeconds;
    }

    /// <summary>
    /// Persists both the Completed state and the shown flag. This is the point after which step 2
    /// can no longer be forced or restarted.
    /// </summary>
    public static void CompleteESportStep2Tutorial()
    {
        tutorialStep2Current = TUTORIAL_STEP2_COMPLETED;
        tutorialStep2Showed = 1;
        UnityEngine.PlayerPrefs.SetString(TUTORIAL_STEP2_CURRENT_PREFS_KEY, tutorialStep2Current);
        UnityEngine.PlayerPrefs.SetInt(TUTORIAL_STEP2_PREFS_KEY, tutorialStep2Showed);
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// Shows the store tutorial only once, only after step 2 has started in some session, and only
    /// while coins are at or below the threshold. For example, with a threshold of 20, 20 coins
    /// still qualifies but 21 does not. Unlike step 2, the shown flag is saved as soon as the
    /// tutorial starts.
    /// </summary>
    public static bool CheckToStartStoreTutorial()
    {
        if (tutorialStoreShowed < 0)
        {
            tutorialStoreShowed          = UnityEngine.PlayerPrefs.GetInt(TUTORIAL_STORE_PREFS_KEY, 0);
        }
        //Остановить показ пока у юзера не будет меньше 20 койнов
        if (tutorialStoreShowed > 0)
        {
            return false;
        }
        
        if (tutorialStep2Showed < 0)
        {
            tutorialStep2Showed          = UnityEngine.PlayerPrefs.GetInt(TUTORIAL_STEP2_PREFS_KEY, 0);
            tutorialStep2Current = UnityEngine.PlayerPrefs.GetString(TUTORIAL_STEP2_CURRENT_PREFS_KEY, TUTORIAL_STEP2_READY);
        }

        // In this session, the flag becomes 1 as soon as step 2 starts, so the store tutorial can
        // follow in the same session.
        if (tutorialStep2Showed == 0)
        {
            return false;
        }
        
        if (Singleton<PlayerData>.Instance.DataModel.Cash.Coins > PublicVariables.TUTORIAL_MIN_COINTS_TO_SHOW_STORE_TUTORIAL)
        {
            return false;
        }

        if (tutorialStoreShowed == 0)
        {
            tutorialStoreShowed = 1;
            StartTutorial(new TutorialStepStore());
            UnityEngine.PlayerPrefs.SetInt(TUTORIAL_STORE_PREFS_KEY, tutorialStoreShowed);
            UnityEngine.PlayerPrefs.Save();
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Starts only when at least one job is completed. The shown flag is saved only by
    /// CompleteJobsTutorial, so quitting midway offers the jobs tutorial again.
    /// </summary>
    public static bool CheckToStartJobsTutorial()
    {
        if (tutorialJobsShowed < 0)
        {
            tutorialJobsShowed = UnityEngine.PlayerPrefs.GetInt(TUTORIAL_JOBS_PREFS_KEY, 0);
        }

        if (tutorialJobsShowed > 0)
        {
            return false;
        }

        if (Singleton<PlayerData>.Instance.DataModel.Jobs.HasCompletedJobs())
        {
            IsJobTutorial = true;
            StartTutorial(new TutorialStepJobs());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Persists the shown flag, clears the in-progress flag, and then notifies listeners of
    /// JobTutoriaCompleteEvent.
    /// </summary>
    public static void CompleteJobsTutorial()
    {
        tutorialJobsShowed = 1;
        IsJobTutorial = false;
        UnityEngine.PlayerPrefs.SetInt(TUTORIAL_JOBS_PREFS_KEY, tutorialJobsShowed);
        UnityEngine.PlayerPrefs.Save();

        JobTutoriaCompleteEvent.SafeInvoke();
    }

    /// <summary>
    /// Requires player level 2 or higher and a finished main tutorial. As with jobs, only
    /// CompleteXpTutorial persists the shown flag.
    /// </summary>
    public static bool CheckToStartXpTutorial()
    {
        if (tutorialXpShowed < 0)
        {
            tutorialXpShowed = UnityEngine.PlayerPrefs.GetInt(TUTORIAL_XP_PREFS_KEY, 0);
        }

        if (tutorialXpShowed > 0)
        {
            return false;
        }

        if (Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Level >= 2
            && IsMainTutorialCompleted())
        {
            IsXpTutorial = true;
            StartTutorial(new TutorialStepXp());
            return true;
        }

        return false;
    }

    public static void CompleteXpTutorial()
    {
        tutorialXpShowed = 1;
        IsXpTutorial = false;
        UnityEngine.PlayerPrefs.SetInt(TUTORIAL_XP_PREFS_KEY, tutorialXpShowed);
        UnityEngine.PlayerPrefs.Save();
    }
    
	/// <summary>
	/// Changes only the in-memory flag. Nothing is written to PlayerPrefs.
	/// </summary>
	public static void SetXpTutorial(bool value)
	{
		IsXpTutorial = value;
	}

    /// <summary>
    /// PlayerPrefs is reread only while the cached index is 0, so a player with no finished steps
    /// triggers a read on every call. A saved index of 5 returns false and 6 returns true.
    /// </summary>
    public static bool IsMainTutorialCompleted()
    {
        if (complitedTutorial == 0)
        {
            ReadComplitedTutorial();
        }

        if (complitedTutorial < LAST_TUTORIAL_ID_THAT_LOCKS_DAILY_REWARD)
        {
            return false;
        }
        return true;
    }


    public static void StartNewTutorial()
    {
        StartTutorial(new TutorialStep1());
    }

    /// <summary>
    /// Resumes at the step after the saved index: 0 starts TutorialStep1, and 6 asks for index 7,
    /// which yields null. StartTutorial then logs a warning and starts nothing.
    /// </summary>
    public static void ContinueTutorial()
    {
        ReadComplitedTutorial();
        StartTutorial(GetTutorialByIndex(complitedTutorial + 1));
    }

    /// <summary>
    /// A null step is logged and ignored, which leaves any current Step untouched.
    /// </summary>
    public static void StartTutorial(BaseTutorialStep stepToStart)
    {
        if (stepToStart == null)
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Tutorial, "no tutorial to start");
            return;
        }
        Logger.Log(LogMode.Normal, LoggerLogType.Tutorial, stepToStart.GetType());

        Step = stepToStart;
        Step.StartTutorial();
    }

    /// <summary>
    /// Step is null until StartTutorial has run once, so calling this before then throws.
    /// </summary>
    public static void ProcessCurrentTutorialStep()
    {
        Step.DoNextTutorialStep();
    }

    public static void ReadComplitedTutorial()
    {
        complitedTutorial = UnityEngine.PlayerPrefs.GetInt(PREFS_KEY, 0);
    }

    public static void SaveComplitedTutorial()
    {
        UnityEngine.PlayerPrefs.SetInt(PREFS_KEY, complitedTutorial);
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// Overwrites the saved index with the index of the finished type rather than keeping the
    /// higher value. An unlisted type logs an error and saves 0.
    /// </summary>
    public static void TutorialComplited(Type tutorialType)
    {
        complitedTutorial = GetIndex(tutorialType);
        SaveComplitedTutorial();
        TutorialStepCompleteEvent.SafeInvoke();
    }

    /// <summary>
    /// Acts only while the city map is the top panel. It tries the tutorials in a fixed order, XP,
    /// esport step 1, forced esport step 2, jobs and then store, and stops at the first one that
    /// starts. Esport step 1 is tried only once per session and only when the player has four basic
    /// characters.
    /// </summary>
    public static void StartAvailableTutorial()
    {
        BasePanel lastPanel = ScreenController.Instance.GetTop();
        if (lastPanel is CityMapPanel)
        {
            bool tutorialStarted = false;

            tutorialStarted = CheckToStartXpTutorial();

            if (!tutorialStarted && !AlreadyShownInSessionStep1 && Singleton<PlayerData>.Instance.DataModel.Characters.Has4BasicCharacters())
            {
                tutorialStarted = CheckToStartESportTutorial();
            }

            if (!tutorialStarted)
            {
                tutorialStarted = CheckForceStartESportStep2Tutorial();
            }

            if (!tutorialStarted)
            {
                tutorialStarted = CheckToStartJobsTutorial();
            }



            if (!tutorialStarted)
            {
                CheckToStartStoreTutorial();
            }
            
        }


    }

    /// <summary>
    /// Must stay the inverse of GetTutorialByIndex. Both map TutorialStep1 to TutorialStep6 onto 1
    /// to 6, and 0 means unknown.
    /// </summary>
    private static int GetIndex(Type tutorialType)
    {
        if (tutorialType == typeof(TutorialStep1))
        {
            return 1;
        }

        if (tutorialType == typeof(TutorialStep2))
        {
            return 2;
        }

        if (tutorialType == typeof(TutorialStep3))
        {
            return 3;
        }

        if (tutorialType == typeof(TutorialStep4))
        {
            return 4;
        }

        if (tutorialType == typeof(TutorialStep5))
        {
            return 5;
        }

        if (tutorialType == typeof(TutorialStep6))
        {
            return 6;
        }

        UnityEngine.Debug.LogError(tutorialType + " not setted ID");
        return 0;
    }

    /// <summary>
    /// Indexes outside 1 to 6 return null, which ContinueTutorial uses to mean no main step is
    /// left.
    /// </summary>
    private static BaseTutorialStep GetTutorialByIndex(int index)
    {
        switch (index)
        {
            case 1:
                return new TutorialStep1();
            case 2:
                return new TutorialStep2();
            case 3:
                return new TutorialStep3();
            case 4:
                return new TutorialStep4();
            case 5:
                return new TutorialStep5();
            case 6:
                return new TutorialStep6();
            default:
                return null;
        }
    }

}
