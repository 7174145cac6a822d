/*
 * Scrolls the existing city map to the store building and highlights it with a continue button.
 * The callback only completes the sub-step and does not open the store. A missing city map panel
 * logs an error and ends the parent step.
 */
using UnityEngine;

public class TutorialStepStoreSub2 : BaseTutorialSubStep
{
	private CityMapPanel cityMap;

	public TutorialStepStoreSub2()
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
		GetPanel().Init(cityMap.StoreRect.gameObject, base.CompliteSubStep, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_STORE_SUB2_TEXT));
	}
}
