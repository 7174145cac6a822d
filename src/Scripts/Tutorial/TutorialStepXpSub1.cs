/*
 * Closes every screen and checks that the city map panel exists, then points the tutorial at the
 * player experience display taken from PlayerRewardsPanel. A missing city map logs an error and
 * ends the XP step. The continue button is off, so the sub-step completes only through the click
 * callback on the highlighted target.
 */
using Scripts.UI.Rewards;
using UnityEngine;

namespace Scripts.Tutorial
{
	public class TutorialStepXpSub1 : BaseTutorialSubStep
	{
		private CityMapPanel cityMap;

		public TutorialStepXpSub1()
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
				base.PrepareRequirements();
			}
		}

		public override void ProcessSubStep()
		{
			TutorialManager.CheckToSendTutorialEvent("tutorial_xp_started");
			TutorialPanel panel = GetPanel();
			GameObject obj = PlayerRewardsPanel.PlayerExperience.TutorialTarget.gameObject;
			Callbacks.EmptyCallback onButtonClick = base.CompliteSubStep;
			bool showContinueButton = false;
			panel.Init(obj, onButtonClick, ArrowPosition.Top, TutorialState.StateC, showContinueButton, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_XP_SUB1_TEXT));
		}
	}
}
