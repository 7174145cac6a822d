/*
 * Teaches upgrading a character, then starts TutorialStep6. TutorialStep5 runs ten sub-steps. Sub0
 * ends the lesson when any character is already above level 1; otherwise it picks a starting point
 * from the screens already open. The pointer then leads from the home building through the
 * inventory, the character's info panel and its upgrade popup, shows two text-only notes, and
 * backs out of the detail and inventory panels. Every sub-step that looks up a panel logs an error
 * and completes the whole step when that panel is missing. The last sub-step also grants three
 * tutorial containers and saves.
 */
using System.Collections;
using Scripts.Core.Types;
using Scripts.UI.Rewards;
using UnityEngine;

public class TutorialStep5 : BaseTutorialStep
{
    /// <summary>
    /// Sub0 jumps to TutorialStep5Sub2 or TutorialStep5Sub3 by type, so both have to stay in this
    /// list.
    /// </summary>
    public TutorialStep5()
    {
        SubSteps.Add(new TutorialStep5Sub0());
        SubSteps.Add(new TutorialStep5Sub1());
        SubSteps.Add(new TutorialStep5Sub2());
        SubSteps.Add(new TutorialStep5Sub3());
        SubSteps.Add(new TutorialStep5Sub4());
        SubSteps.Add(new TutorialStep5Sub5());
        SubSteps.Add(new TutorialStep5Sub6());
        SubSteps.Add(new TutorialStep5Sub7());
        SubSteps.Add(new TutorialStep5Sub8());
        SubSteps.Add(new TutorialStep5Sub9());
    }

    /// <summary>
    /// TutorialStep6 starts after the base completion, which also runs when a sub-step bails out on
    /// a missing panel.
    /// </summary>
    public override void TutorialComplited()
    {
        base.TutorialComplited();
        TutorialManager.StartTutorial(new TutorialStep6());
    }
}

public class TutorialStep5Sub0 : BaseTutorialSubStep
{
    /// <summary>
    /// Any character above level 1 means the upgrade lesson is done, so the whole step completes;
    /// otherwise CompliteSubStep chooses where to start.
    /// </summary>
    public override void ProcessSubStep()
    {
        if (Singleton<PlayerData>.Instance.DataModel.Characters.HasCharacterMoreThanLevel1())
        {
            mainStep.TutorialComplited();
            return;
        }

        CompliteSubStep();
    }

    /// <summary>
    /// Resumes at the point matching the open screens. For example, with SelectCharacterPanel on
    /// top the flow jumps to Sub3. With the inventory open anywhere in the stack it jumps to Sub2.
    /// With neither, every screen is closed and the base completion continues from here.
    /// </summary>
    public override void CompliteSubStep()
    {
        if (ScreenController.Instance.GetTop().GetType() == typeof(SelectCharacterPanel))
        {
            mainStep.GoToTutorialStep(typeof(TutorialStep5Sub3));
            mainStep.SkipTutorialStep();
        }
        else
        {
            var inventoryPanel = ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>();
            if (inventoryPanel != null)
            {
                mainStep.GoToTutorialStep(typeof(TutorialStep5Sub2));
                mainStep.SkipTutorialStep();
            }
            else
            {
                ScreenController.Instance.CloseAll();
                base.CompliteSubStep();
            }
        }
    }
}

public class TutorialStep5Sub1 : BaseTutorialSubStep
{
    private CityMapPanel cityMap;

    public override void PrepareRequirements()
    {
        cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        if (cityMap == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            mainStep.TutorialComplited();
            return;
        }

        cityMap.MoveToTarget(cityMap.HomeRect);
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // Unlike the revive lesson, this click opens the inventory without checking any character
        // state.
        GetPanel().Init(cityMap.HomeRect.gameObject, delegate
        {
            cityMap.OnInventoryButtonClicked();
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB1_TEXT));
    }
}

public class TutorialStep5Sub2 : BaseTutorialSubStep
{
    private CharacterInventoryPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No CharacterInventoryPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        panel.MoveToFirstPage();

        if (mainStep is TutorialStep4)
            ((TutorialStep4)mainStep).AssignToCharacterBeenRevived(panel);

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init(panel.CorrectActorToSelect.gameObject, delegate
        {
            panel.CorrectActorToSelect.OnCharacterClick();
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB2_TEXT));
    }
}

public class TutorialStep5Sub3 : BaseTutorialSubStep
{
    private SelectCharacterPanel panel;

    public override void PrepareRequirements()
    {
        // Sent before the panel check, so the event goes out even when this sub-step then ends the
        // step.
        TutorialManager.CheckToSendTutorialEvent("tutorial_upgrade_char_clicked");

        panel = ScreenController.Instance.GetExistPanel<SelectCharacterPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectCharacterPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        // Closing the selection panel instead of following the pointer sends the flow back to
        // Sub2.
        panel.AddCloseActions(RestartTutorialStep);
        base.PrepareRequirements();
    }

    private void RestartTutorialStep()
    {
        MainController.Instance.StartCoroutine(RestartTutorInFewFrames());
    }

    /// <summary>
    /// Two frames after the close, it closes any tutorial panel, selects TutorialStep5Sub2 and
    /// calls SkipTutorialStep. There is no character check here, so every close before the guided
    /// click restarts from Sub2.
    /// </summary>
    private IEnumerator RestartTutorInFewFrames()
    {
        yield return null;
        yield return null;

        var tutorPanel = ScreenController.Instance.GetExistPanel<TutorialPanel>();
        if (tutorPanel != null)
        {
            tutorPanel.Close();
        }

        mainStep.GoToTutorialStep(typeof(TutorialStep5Sub2));
        mainStep.SkipTutorialStep();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init(panel.CharacterLevelView, delegate
        {
            // Unhooked first, so a close of the panel after this click no longer restarts the
            // lesson.
            panel.RemoveCloseAction(RestartTutorialStep);

            panel.OnGetInfoClicked();
            CompliteSubStep();
        }, ArrowPosition.Left, TutorialState.StateB, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB3_TEXT));
    }
}

public class TutorialStep5Sub4 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        TutorialManager.CheckToSendTutorialEvent("tutorial_char_info_opened");
        // Text-only note with no pointer target; its callback just completes the sub-step.
        GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB4_TEXT), delegate { CompliteSubStep(); }, TutorialState.StateA);
    }
}

public class TutorialStep5Sub5 : BaseTutorialSubStep
{
    private CharacterDetailInfoPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<CharacterDetailInfoPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No CharacterDetailInfoPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init(panel.UpgradeButtonGO, delegate
        {
            panel.OnUpgradeClick();
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB5_TEXT));
    }
}

public class TutorialStep5Sub6 : BaseTutorialSubStep
{
    private UpgradeActorPopup panel;

    public override void PrepareRequirements()
    {
        var top = ScreenController.Instance.GetTop();
        // Requires the top screen to be exactly UpgradeActorPopup; any other top screen, including
        // a subclass, ends the whole step.
        if (top.GetType() != typeof(UpgradeActorPopup))
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ConfirmPopupPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        panel = (UpgradeActorPopup)top;
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        TutorialManager.CheckToSendTutorialEvent("tutorial_upgrade_button_clicked");

        GetPanel().Init(panel.ButtonOK, delegate
        {
            panel.OnOk();
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB6_TEXT));
    }
}

public class TutorialStep5Sub7 : BaseTutorialSubStep
{
    public override void ProcessSubStep()
    {
        // Both upgrade events are sent together once the popup has been confirmed in the sub-step
        // before.
        TutorialManager.CheckToSendTutorialEvent("tutorial_upgrade_confirmed");
        TutorialManager.CheckToSendTutorialEvent("tutorial_upgraded");
        GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP5_SUB7_TEXT), delegate { CompliteSubStep(); }, TutorialState.StateA);
    }
}

public class TutorialStep5Sub8 : BaseTutorialSubStep
{
    private CharacterDetailInfoPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<CharacterDetailInfoPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No CharacterDetailInfoPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // No text is shown; the pointer only marks the back button, whose click closes the detail
        // panel.
        GetPanel().Init(panel.backButtonGO, delegate
        {
            panel.Close();

            CompliteSubStep();
        }, ArrowPosition.Bottom, TutorialState.StateB, true, 0.2f, string.Empty);
    }
}

public class TutorialStep5Sub9 : BaseTutorialSubStep
{
    private CharacterInventoryPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No CharacterInventoryPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init(panel.backButtonGO, delegate
        {
            panel.Close();

            CompliteSubStep();
        }, ArrowPosition.Bottom, TutorialState.StateB, true, 0.2f, string.Empty);

        // The three containers are added and saved as soon as the pointer is shown, before the
        // back button is clicked.
        Singleton<PlayerData>.Instance.DataModel.Parcels.Add("CONTAINER_TUTORIAL_MAYORGIFT1", AddRewardReason.Tutorial, 1, false);
        Singleton<PlayerData>.Instance.DataModel.Parcels.Add("CONTAINER_TUTORIAL_MAYORGIFT2", AddRewardReason.Tutorial, 1, false);
        Singleton<PlayerData>.Instance.DataModel.Parcels.Add("CONTAINER_TUTORIAL_MAYORGIFT3", AddRewardReason.Tutorial, 1, false);
        Singleton<PlayerData>.Instance.SaveAll();
    }
}
