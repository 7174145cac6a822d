using System.Collections;
using UnityEngine;

/// <summary>
/// Highlights the speed-up button while a timer runs; when the timer ends, the highlight moves to
/// collect.
/// </summary>
public class TutorialStepEsport2Sub3 : BaseTutorialSubStep
{
	private ESportPanelNew panel;

	private TutorialPanel tutorialPanel;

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
			// The timer coroutine starts during preparation, before the speed-up highlight, so it
			// also covers the time that highlight is shown.
			MainController.Instance.StartCoroutine(EWaitTillTimeEnds());
			base.PrepareRequirements();
		}
	}

	public override void ProcessSubStep()
	{
		this.tutorialPanel = GetPanel();
		// Init is called on the field; the coroutine reuses that field later to swap the target.
		TutorialPanel tutorialPanel = this.tutorialPanel;
		GameObject o = panel.SelectedESportTab.SpeedupButton.gameObject;
		Callbacks.EmptyCallback onButtonClick = OnSpeedUpClick;
		ArrowPosition arrow = ArrowPosition.Top;
		TutorialState state = TutorialState.StateB;
		string text = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB3_CLICK_TEXT);
		tutorialPanel.Init(o, onButtonClick, arrow, state, true, 0.2f, text);
	}

	private IEnumerator EWaitTillTimeEnds()
	{
		// A duration of zero or less waits only one frame, so collect is offered at once.
		float duration = panel.SelectedESportTab.EsportTutorialDuration;
		if (duration > 0f)
		{
			yield return new WaitForSeconds(duration);
		}
		else
		{
			yield return new WaitForEndOfFrame();
		}
		// A click before the timer ends leaves the target unchanged.
		if (!alreadyClicked)
		{
			TutorialPanel tutorialPanel = this.tutorialPanel;
			{
				GameObject o = panel.SelectedESportTab.CollectButton.gameObject;
				// Collect uses the same handler as speed-up, so either button finishes the step
				// the same way.
				Callbacks.EmptyCallback onButtonClick = OnSpeedUpClick;
				ArrowPosition arrow = ArrowPosition.Top;
				TutorialState state = TutorialState.StateB;
				string text = LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB3_COLLECT_TEXT);
				tutorialPanel.Init(o, onButtonClick, arrow, state, true, 0.2f, text);
			}
		}
	}

	private void OnSpeedUpClick()
	{
		// Set first so the pending coroutine does not re-highlight after completion.
		alreadyClicked = true;
		panel.SelectedESportTab.SpeedupEsportTutorial();
		panel.SelectedESportTab.Cleenup();
		TutorialManager.CompleteESportStep2Tutorial();
		base.CompliteSubStep();
	}
}
