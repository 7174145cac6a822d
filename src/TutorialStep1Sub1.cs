/// <summary>
/// Closes all panels and scrolls the city map to the office, then points a top arrow at the office
/// with explanatory text. If no city map panel exists, it logs an error and completes the owning
/// step early, skipping the base preparation. Tapping the office looks up the level setup named
/// Office and opens RollPanel with it. If that setup is missing, it shows a popup and returns
/// without completing, so the tutorial stays on this sub-step.
/// </summary>
public class TutorialStep1Sub1 : BaseTutorialSubStep
{
    private CityMapPanel cityMap;

    public TutorialStep1Sub1() : base()
    {
    }

    public override void PrepareRequirements()
    {
        ScreenController.Instance.CloseAll();

        cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        if (cityMap == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            mainStep.TutorialComplited();
            return;
        }
        cityMap.MoveToTarget(cityMap.OfficeRect);

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init
            (
                cityMap.OfficeRect.gameObject,
                CompliteSubStep,
                ArrowPosition.Top,
                TutorialState.StateA,
                true,
                placeHolderText: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB1_TEXT)
            );
    }

    public override void CompliteSubStep()
    {
        LevelSetup setup = MainController.Instance.LevelSetups.Find(setup1 => setup1.Name.Equals("Office"));

        if (setup == null)
        {
            MainController.ShowConfirmPopup("bad level setup", "no such level seting in settings Office");
            return;
        }

        ScreenController.Instance.Show<RollPanel>().Init(setup);

        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_office_clicked);
        base.CompliteSubStep();
    }
}
