/// <summary>
/// Final sub-step of step 1: it sends squadbonus_selected once and points at the start-game button
/// with text. Tapping the button completes this sub-step, which is the last one added by
/// TutorialStep1. A missing SelectSquadPanel ends the owning step.
/// </summary>
public class TutorialStep1Sub9 : BaseTutorialSubStep
{
    private SelectSquadPanel panel;

    public TutorialStep1Sub9() : base()
    {
    }

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<SelectSquadPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectSquadPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_squadbonus_selected);
        GetPanel().Init
            (
                panel.StartGameButtonGO,
                CompliteSubStep,
                ArrowPosition.Top,
                TutorialState.StateB,
                placeHolderText: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB9_TEXT)
            );
    }
}
