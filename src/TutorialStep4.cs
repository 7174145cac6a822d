/*
 * Guides the player through reviving a dead character, then starts TutorialStep5. TutorialStep4
 * runs five sub-steps in order. Sub0 checks whether the character with id AARAV_BARISTA is already
 * alive. Sub1 to Sub4 point the tutorial panel at the home building, the character in the
 * inventory, the revive button and the ticket button. Alongside them, a coroutine on
 * MainController polls that character every frame, so a revive reached by any route closes the
 * open panels and completes the step through OnChracterBeenRevived. Sub3 and Sub4 hook the close
 * of their panels to send the player back to Sub2 while the character is still dead.
 */
using System.Collections;
using Scripts.Core.Types;
using Scripts.UI.Rewards;
using UnityEngine;

public class TutorialStep4 : BaseTutorialStep
{
    /// <summary>
    /// Inventory panel whose CorrectActorToSelect state event is hooked by
    /// AssignToCharacterBeenRevived; until that is called it stays null and
    /// UnassignToCharacterBeenRevived does nothing.
    /// </summary>
    private CharacterInventoryPanel panelToUse;

    /// <summary>
    /// Handle of the polling coroutine, null whenever no polling runs, so StopWaitingCoroutine can
    /// be called any number of times.
    /// </summary>
    private Coroutine coroutine;

    /// <summary>
    /// Sub3 and Sub4 jump back to TutorialStep4Sub2 by its type, so that sub-step has to stay in
    /// this list.
    /// </summary>
    public TutorialStep4()
    {
        SubSteps.Add(new TutorialStep4Sub0());
        SubSteps.Add(new TutorialStep4Sub1());
        SubSteps.Add(new TutorialStep4Sub2());
        SubSteps.Add(new TutorialStep4Sub3());
        SubSteps.Add(new TutorialStep4Sub4());
    }

    /// <summary>
    /// Polling starts first, so a sub-step that completes the step during the base start also
    /// stops it.
    /// </summary>
    public override void StartTutorial()
    {
        StartWaitingCoroutine();
        base.StartTutorial();
    }

    /// <summary>
    /// Base completion runs first, then the polling and the state hook are removed, and only after
    /// that is TutorialStep5 started, so neither is still attached when it begins.
    /// </summary>
    public override void TutorialComplited()
    {
        base.TutorialComplited();

        StopWaitingCoroutine();
        UnassignToCharacterBeenRevived();

        TutorialManager.StartTutorial(new TutorialStep5());
    }

    private void StartWaitingCoroutine()
    {
        // Stops any earlier run first, so repeated starts never leave a second poller running
        // without a kept handle.
        StopWaitingCoroutine();
        coroutine = MainController.Instance.StartCoroutine(WaitingCoroutine());
    }

    public void StopWaitingCoroutine()
    {
        if (coroutine != null)
        {
            MainController.Instance.StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    /// <summary>
    /// Runs at the end of every frame until the character is alive. It then closes any tutorial
    /// panel without its close actions, clears the handle and completes the step as if the view
    /// state had changed to Normal. Because the handle is cleared here, the StopWaitingCoroutine
    /// call inside TutorialComplited finds nothing left to stop.
    /// </summary>
    private IEnumerator WaitingCoroutine()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            var character = Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");
            if (!character.IsDead())
            {
                var tutorPanel = ScreenController.Instance.GetExistPanel<TutorialPanel>();
                if (tutorPanel != null)
                {
                    tutorPanel.RemoveCloseActions();
                    tutorPanel.Close();
                }

                StopWaitingCoroutine();
                OnChracterBeenRevived(ArenaCharacterView.ArenaCharacterViewState.Normal);
            }
        }
    }

    /// <summary>
    /// Subscribes OnChracterBeenRevived to state changes of the panel's CorrectActorToSelect and
    /// keeps the panel so the same subscription can be removed later.
    /// </summary>
    public void AssignToCharacterBeenRevived(CharacterInventoryPanel _panelToUse)
    {
        panelToUse = _panelToUse;
        panelToUse.CorrectActorToSelect.CharacterStateChanged += OnChracterBeenRevived;
    }

    /// <summary>
    /// Unhooks through the stored panel; panelToUse is not cleared afterwards.
    /// </summary>
    public void UnassignToCharacterBeenRevived()
    {
        if (panelToUse != null)
        {
            panelToUse.CorrectActorToSelect.CharacterStateChanged -= OnChracterBeenRevived;
        }
    }

    /// <summary>
    /// Treats every state other than Locked and Dead as a revive. On a revive it closes the
    /// tutorial panel only when that panel is the top screen, closes the selection panel, dismisses
    /// the inventory through its background click, sends the revive event and completes the whole
    /// step. For example, Normal from the poller runs all of this, while Dead or Locked leaves
    /// every panel as it is.
    /// </summary>
    private void OnChracterBeenRevived(ArenaCharacterView.ArenaCharacterViewState newState)
    {
        if (newState == ArenaCharacterView.ArenaCharacterViewState.Locked)
            return;

        if (newState != ArenaCharacterView.ArenaCharacterViewState.Dead)
        {
            var top = ScreenController.Instance.GetTop();
            // Exact type comparison, so a subclass of TutorialPanel on top is left open.
            if (top.GetType() == typeof(TutorialPanel))
            {
                top.RemoveCloseActions();
                top.Close();
            }

            var characterSelectionPanel = ScreenController.Instance.GetExistPanel<SelectCharacterPanel>();
            if (characterSelectionPanel != null)
            {
                characterSelectionPanel.RemoveCloseActions();
                characterSelectionPanel.Close();
            }

            var inventoryPanel = ScreenController.Instance.GetExistPanel<CharacterInventoryPanel>();
            if (inventoryPanel != null)
            {
                inventoryPanel.OnBackgroundClicked();
            }

            TutorialManager.CheckToSendTutorialEvent("tutorial_revive_waited");
            TutorialComplited();
        }
    }
}

public class TutorialStep4Sub0 : BaseTutorialSubStep
{
    /// <summary>
    /// An already living character completes the whole step at once. Otherwise it calls
    /// SkipTutorialStep instead of base.PrepareRequirements, which is why ProcessSubStep here is
    /// empty.
    /// </summary>
    public override void PrepareRequirements()
    {
        var character = Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");
        if (!character.IsDead())
        {
            mainStep.TutorialComplited();
            return;
        }
        mainStep.SkipTutorialStep();
    }

    public override void ProcessSubStep()
    {
    }
}

public class TutorialStep4Sub1 : BaseTutorialSubStep
{
    private CityMapPanel cityMap;

    /// <summary>
    /// A missing city map logs an error and completes the whole step instead of blocking the flow;
    /// otherwise the map scrolls to the home building before the base prepare runs.
    /// </summary>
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
        TutorialManager.CheckToSendTutorialEvent("tutorial_gacha_ended");
        // The click acts only while the character is still dead; once it is alive the click does
        // nothing here and the poller completes the step.
        GetPanel().Init(cityMap.HomeRect.gameObject, delegate
        {
            var character = Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");
            if (character.IsDead())
            {
                cityMap.OnInventoryButtonClicked();
                CompliteSubStep();
            }
        }, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB1_TEXT));
    }
}

public class TutorialStep4Sub2 : BaseTutorialSubStep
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
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        TutorialManager.CheckToSendTutorialEvent("tutorial_home_clicked");
        GetPanel().Init(panel.CorrectActorToSelect.gameObject, delegate
        {
            var character = Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");
            if (character.IsDead())
            {
                panel.CorrectActorToSelect.OnCharacterClick();
                CompliteSubStep();
            }
        }, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB2_TEXT));
    }
}

public class TutorialStep4Sub3 : BaseTutorialSubStep
{
    private SelectCharacterPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<SelectCharacterPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectCharacterPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        // If the player closes this panel instead of following the pointer, RestartTutorialStep
        // sends the flow back to Sub2.
        panel.AddCloseActions(RestartTutorialStep);
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        TutorialManager.CheckToSendTutorialEvent("tutorial_revive_char_clicked");
        GetPanel().Init(panel.ResurectButtonGo, delegate
        {
            // Unhooked first, so any close of the panel after the guided click no longer restarts
            // the lesson.
            panel.RemoveCloseAction(RestartTutorialStep);

            var character = Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");
            if (character.IsDead())
            {
                panel.OnUseDeathTicketButtonClick();
                CompliteSubStep();
            }
        }, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB3_TEXT));
    }

    private void RestartTutorialStep()
    {
        MainController.Instance.StartCoroutine(RestartTutorInFewFrames());
    }

    /// <summary>
    /// Waits two frames after the close and does nothing if the character is alive by then, since
    /// the poller completes the step in that case. Otherwise it closes any tutorial panel, selects
    /// TutorialStep4Sub2 and calls SkipTutorialStep to resume there.
    /// </summary>
    private IEnumerator RestartTutorInFewFrames()
    {
        yield return null;
        yield return null;

        var character = Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");
        if (!character.IsDead())
        {
            yield break;
        }

        var tutorPanel = ScreenController.Instance.GetExistPanel<TutorialPanel>();
        if (tutorPanel != null)
        {
            tutorPanel.Close();
        }

        mainStep.GoToTutorialStep(typeof(TutorialStep4Sub2));
        mainStep.SkipTutorialStep();
    }
}

public class TutorialStep4Sub4 : BaseTutorialSubStep
{
    private SelectDeathTicketPanel panel;

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<SelectDeathTicketPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectDeathTicketPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        // Turns the TicketButton component off and relabels it with the free text; the revive
        // itself comes from the pointer's click, which calls Resurrect on characterModel.
        panel.TicketButton.enabled = false;
        panel.TicketButton.UpdateLabel(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB4_BUTTON_TEXT_FREE));

        panel.AddCloseActions(RestartTutorialStep);
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        TutorialManager.CheckToSendTutorialEvent("tutorial_revive_button_clicked");
        GetPanel().Init(panel.TicketButton.gameObject, delegate
        {
            panel.RemoveCloseAction(RestartTutorialStep);

            var character = Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");
            if (character.IsDead())
            {
                panel.characterModel.Resurrect();

                CompliteSubStep();
            }
        }, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP4_SUB4_TEXT));
    }

    private void RestartTutorialStep()
    {
        MainController.Instance.StartCoroutine(RestartTutorInFewFrames());
    }

    /// <summary>
    /// Same two-frame restart as in TutorialStep4Sub3, also returning to TutorialStep4Sub2 only
    /// while the character is still dead.
    /// </summary>
    private IEnumerator RestartTutorInFewFrames()
    {
        yield return null;
        yield return null;

        var character = Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA");
        if (!character.IsDead())
        {
            yield break;
        }

        var tutorPanel = ScreenController.Instance.GetExistPanel<TutorialPanel>();
        if (tutorPanel != null)
        {
            tutorPanel.Close();
        }

        mainStep.GoToTutorialStep(typeof(TutorialStep4Sub2));
        mainStep.SkipTutorialStep();
    }

    /// <summary>
    /// Records both revive events and saves. It then unhooks the state handler and stops the
    /// polling so the revive does not also complete the step from there.
    /// </summary>
    public override void CompliteSubStep()
    {
        TutorialManager.CheckToSendTutorialEvent("tutorial_revive_purchased");
        TutorialManager.CheckToSendTutorialEvent("tutorial_revived");

        Singleton<PlayerData>.Instance.SaveAll();

        ((TutorialStep4)mainStep).UnassignToCharacterBeenRevived();
        ((TutorialStep4)mainStep).StopWaitingCoroutine();

        MainController.Instance.StartCoroutine(CompliteInTime());
    }

    /// <summary>
    /// The base completion waits for the end of the frame in which Resurrect was called.
    /// </summary>
    private IEnumerator CompliteInTime()
    {
        yield return new WaitForEndOfFrame();
        base.CompliteSubStep();
    }
}
