/*
 * Requires the esport panel. When tutorialStep2Current is "Started", a coroutine hosted on
 * MainController waits one frame. It then restarts the selected tab's tutorial timer with
 * GetESportTime and jumps to TutorialStepEsport2Sub3. Otherwise the sub-step shows a description
 * and completes normally.
 */
using System.Collections;
using UnityEngine;

public class TutorialStepEsport2Sub1 : BaseTutorialSubStep
{
	private ESportPanelNew panel;

	public TutorialStepEsport2Sub1()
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
			base.PrepareRequirements();
		}
	}

	public override void ProcessSubStep()
	{
		if (TutorialManager.tutorialStep2Current == "Started")
		{
			MainController.Instance.StartCoroutine(WaitingRoutine());
		}
		else
		{
			GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB1_DESCRIPTION), base.CompliteSubStep, TutorialState.StateA);
		}
	}

	private IEnumerator WaitingRoutine()
	{
		yield return new WaitForEndOfFrame();
		int waitingTime = TutorialManager.GetESportTime();
		panel.SelectedESportTab.StartEsportTutorial(waitingTime);
		mainStep.GoToTutorialStep(typeof(TutorialStepEsport2Sub3));
		mainStep.SkipTutorialStep();
	}
}
