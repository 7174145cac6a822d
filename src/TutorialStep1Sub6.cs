/// <summary>
/// Highlights the card that ActorSelectPanel returns from GetCorrectCharacter(1). Tapping it runs
/// the card's own select handler before completing, so the choice is applied as if the player had
/// tapped it normally. A missing ActorSelectPanel ends the owning step.
/// </summary>
public class TutorialStep1Sub6 : BaseTutorialSubStep
{
    private ActorSelectPanel panel;

    public TutorialStep1Sub6() : base()
    {
    }

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<ActorSelectPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ActorSelectPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        SelectCharacterCardItem character = panel.GetCorrectCharacter(1);

        GetPanel().Init
            (
                character.gameObject,
                () => 
                {
                    character.OnSelectCardClick();
                    CompliteSubStep();
                },
            ArrowPosition.Top,
            TutorialState.StateA
            );
    }
}
