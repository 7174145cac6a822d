/// <summary>
/// If the intro was already shown this session, it jumps straight to TutorialStepEsportSub4. If an
/// InputPopupPanel is on top, it shows the intro without closing screens and then jumps to Sub4.
/// Otherwise it closes all screens, shows the intro and completes normally.
/// </summary>
public class TutorialStepEsportSub1 : BaseTutorialSubStep
{
	public TutorialStepEsportSub1()
		: base()
	{
	}

	public override void ProcessSubStep()
	{
		if (TutorialManager.AlreadyShownInSessionStep1)
		{
			mainStep.GoToTutorialStep(typeof(TutorialStepEsportSub4));
			mainStep.SkipTutorialStep();
		}
		else if (ScreenController.Instance.GetTop().GetType() == typeof(InputPopupPanel))
		{
			ShowPopup(delegate
			{
				mainStep.GoToTutorialStep(typeof(TutorialStepEsportSub4));
				mainStep.SkipTutorialStep();
			});
		}
		else
		{
			ScreenController.Instance.CloseAll();
			ShowPopup(CompliteSubStep);
		}
	}

	private void ShowPopup(Callbacks.EmptyCallback callback)
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB1_DESCRIPTION), callback, TutorialState.StateA);
	}
}
