/*
 * Highlights the selected tab's speed-up button while a MainController coroutine waits out the
 * tab's tutorial duration. If no click has happened by then, the same tutorial panel is re-pointed
 * at the collect button with different text. Both buttons call OnSpeedUpClick. It speeds up and
 * cleans up the tab, marks the step 2 esport tutorial complete and completes the sub-step.
 */
using System.Collections;
using UnityEngine;

public class TutorialStepEsport2Sub3 : BaseTutorialSubStep
{
	private ESportPanelNew panel;

	private TutorialPanel tutorialPanel;

	/// <summary>
	/// Set on the first click, so the coroutine does not re-point the panel after the sub-step has
	/// moved on.
	/// </summary>
	private bool alreadyClicked;

	public TutorialStepEsport2Sub3()
		: base()
	{
	}

	public override void PrepareRequirements()
	{
		panel = ScreenController.Instance.GetExistPanel<ESportPanelNew>();
		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, new object[1]
			{
				"No city map panel"
			});
			mainStep.TutorialComplited();
		}
		else
		{
			// The coroutine starts before ProcessSubStep assigns tutorialPanel and reads it only
			// after its first yield.
			MainController.Instance.StartCoroutine(EWaitTillTimeEnds());
			base.PrepareRequirements();
		}
	}

	public override void ProcessSubStep()
	{
		this.tutorialPanel = GetPanel();
		tutorialPanel.Init(panel.SelectedESportTab.SpeedupButton.gameObject, OnSpeedUpClick, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB3_CLICK_TEXT));
	}

	private IEnumerator EWaitTillTimeEnds()
	{
		float duration = panel.SelectedESportTab.EsportTutorialDuration;
		// A duration of zero or less waits a single frame instead.
		if (duration > 0f)
		{
			yield return new WaitForSeconds(duration);
		}
		else
		{
			yield return new WaitForEndOfFrame();
		}
		if (!alreadyClicked)
		{
			tutorialPanel.Init(panel.SelectedESportTab.CollectButton.gameObject, OnSpeedUpClick, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB3_COLLECT_TEXT));
		}
	}

	private void OnSpeedUpClick()
	{
		alreadyClicked = true;
		panel.SelectedESportTab.SpeedupEsportTutorial();
		panel.SelectedESportTab.Cleenup();
		TutorialManager.CompleteESportStep2Tutorial();
		base.CompliteSubStep();
	}
}
