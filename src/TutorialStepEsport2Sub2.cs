/*
 * Requires the esport panel and highlights the selected tab's start button. Completing starts the
 * esport run in TutorialManager and on the tab, both with PublicVariables.TUTORIAL_ESPORT_TIME,
 * before the base completion.
 */
using UnityEngine;

public class TutorialStepEsport2Sub2 : BaseTutorialSubStep
{
	private ESportPanelNew panel;

	public TutorialStepEsport2Sub2()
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
		GetPanel().Init(panel.SelectedESportTab.StartButtonGO, CompliteSubStep, ArrowPosition.Top, TutorialState.StateB, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB2_TEXT));
	}

	public override void CompliteSubStep()
	{
		TutorialManager.StartESport(PublicVariables.TUTORIAL_ESPORT_TIME);
		this.panel.SelectedESportTab.StartEsportTutorial(PublicVariables.TUTORIAL_ESPORT_TIME);
		base.CompliteSubStep();
	}
}
