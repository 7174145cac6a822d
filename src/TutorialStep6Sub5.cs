/*
 * Closes all screens, scrolls the city map to the office building and highlights it. Completing
 * the sub-step looks up the level setup named "Office" and opens RollPanel with it. It then sends
 * two analytics events before the base completion runs.
 */
using System;
using UnityEngine;

public class TutorialStep6Sub5 : BaseTutorialSubStep
{
	private CityMapPanel cityMap;

	public TutorialStep6Sub5()
		: base()
	{
	}

	public override void PrepareRequirements()
	{
		ScreenController.Instance.CloseAll();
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
			cityMap.MoveToTarget(cityMap.OfficeRect);
			base.PrepareRequirements();
		}
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(cityMap.OfficeRect.gameObject, CompliteSubStep, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB5_TEXT));
	}

	public override void CompliteSubStep()
	{
		LevelSetup levelSetup = MainController.Instance.LevelSetups.Find((LevelSetup setup) => setup.Name.Equals("Office"));
		// If no setup is named "Office", only a popup appears and base.CompliteSubStep is never
		// reached, so the tutorial stays on this sub-step.
		if (null == levelSetup)
		{
			MainController.ShowConfirmPopup("bad level setup", "no such level seting in settings Mall");
		}
		else
		{
			ScreenController.Instance.Show<RollPanel>(true).Init(levelSetup);
			TutorialManager.CheckToSendTutorialEvent("tutorial_mall_clicked");
			TutorialManager.CheckToSendTutorialEvent("tutorial_entered_stage_building");
			base.CompliteSubStep();
		}
	}
}
