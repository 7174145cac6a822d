/*
 * Scrolls the existing city map to the store building and highlights it with no continue button.
 * The sub-step therefore finishes only when the highlighted target is clicked. Without a city map
 * panel, it logs an error and ends the parent step.
 */
using UnityEngine;

public class TutorialStep6Sub4 : BaseTutorialSubStep
{
	private CityMapPanel cityMap;

	public TutorialStep6Sub4()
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
			cityMap.MoveToTarget(cityMap.StoreRect);
			base.PrepareRequirements();
		}
	}

	public override void ProcessSubStep()
	{
		bool showContinueButton = false;
		GetPanel().Init(cityMap.StoreRect.gameObject, base.CompliteSubStep, ArrowPosition.Top, TutorialState.StateA, showContinueButton, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB4_TEXT));
	}
}
