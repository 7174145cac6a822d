/// <summary>
/// Returns to SelectSquadPanel after the character pick and records squaddie4_selected once. It
/// then points at the squad bonus selector with text. Tapping it calls the selector's own handler
/// for choosing a new bonus and then completes the sub-step. A missing panel ends the owning step.
/// </summary>
public class TutorialStep1Sub7 : BaseTutorialSubStep
{
    private SelectSquadPanel panel;

    public TutorialStep1Sub7() : base()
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
        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_squaddie4_selected);
        GetPanel().Init
            (
                panel.SelectSquadBonus.gameObject,
                () =>
                {
                    panel.SelectSquadBonus.OnSelectNewSquadBonusClick();
                    CompliteSubStep();
                },
                ArrowPosition.Top,
                TutorialState.StateB,
                placeHolderText: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB7_TEXT)
            );
    }
}
