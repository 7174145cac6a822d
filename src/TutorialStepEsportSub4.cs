/// <summary>
/// Shows a message with a null callback and subscribes to the esport panel's OnNameEntered event,
/// so entering a name completes the sub-step. The handler unsubscribes before completing, so it
/// fires once. A missing panel logs an error and ends the step.
/// </summary>
public class TutorialStepEsportSub4 : BaseTutorialSubStep
{
	private ESportPanelNew panel;

	public TutorialStepEsportSub4()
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
				"No ESportPanelNew panel"
			});
			mainStep.TutorialComplited();
		}
		else
		{
			panel.OnNameEntered += OnNameEntered;
			base.PrepareRequirements();
		}
	}

	private void OnNameEntered()
	{
		panel.OnNameEntered -= OnNameEntered;
		CompliteSubStep();
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB4_TEXT), null, TutorialState.StateA);
	}
}
