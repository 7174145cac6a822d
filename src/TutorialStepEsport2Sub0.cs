/*
 * Acts only when TutorialManager.IsTutorialStep2ForceStart is set. In that case it scrolls the
 * city map to the esport building and highlights it, and the click opens esport and completes the
 * sub-step. Otherwise it leaves the city map alone and jumps straight to TutorialStepEsport2Sub1.
 */
using UnityEngine;

public class TutorialStepEsport2Sub0 : BaseTutorialSubStep
{
	private CityMapPanel cityMap;

	public TutorialStepEsport2Sub0()
		: base()
	{
	}

	public override void PrepareRequirements()
	{
		if (TutorialManager.IsTutorialStep2ForceStart)
		{
			cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
			if (cityMap == null)
			{
				Logger.Log(LogMode.Error, LoggerLogType.Tutorial, new object[1]
				{
					"No city map panel"
				});
				mainStep.TutorialComplited();
				// The return keeps base.PrepareRequirements from running after the parent step has
				// been ended.
				return;
			}
			cityMap.MoveToTarget(cityMap.EsportRect);
		}
		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		if (TutorialManager.IsTutorialStep2ForceStart)
		{
			Callbacks.EmptyCallback onButtonClick = delegate
			{
				cityMap.OnESportButtonClicked();
				CompliteSubStep();
			};
			GetPanel().Init(cityMap.EsportRect.gameObject, onButtonClick, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_FORGE_COMPLETE_TEXT));
		}
		else
		{
			mainStep.GoToTutorialStep(typeof(TutorialStepEsport2Sub1));
			mainStep.SkipTutorialStep();
		}
	}
}
