/*
 * Scrolls the existing city map to the esport building and highlights it. The click opens esport
 * through the city map and then completes the sub-step. If no city map panel exists, it logs an
 * error and ends the parent step instead.
 */
using UnityEngine;

public class TutorialStepEsportSub2 : BaseTutorialSubStep
{
	private CityMapPanel cityMap;

	public TutorialStepEsportSub2()
		: base()
	{
	}

	public override void PrepareRequirements()
	{
		cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
		if (cityMap == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, new object[1]
			{
				"No city map panel"
			});
			mainStep.TutorialComplited();
		}
		else
		{
			cityMap.MoveToTarget(cityMap.EsportRect);
			base.PrepareRequirements();
		}
	}

	public override void ProcessSubStep()
	{
		Callbacks.EmptyCallback onButtonClick = delegate
		{
			cityMap.OnESportButtonClicked();
			CompliteSubStep();
		};
		GetPanel().Init(cityMap.EsportRect.gameObject, onButtonClick, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB2_TEXT));
	}
}
