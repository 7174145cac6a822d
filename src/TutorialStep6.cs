/*
 * Brings the player back to the city map and points at the player's experience display, keeping
 * the XP tutorial flag on while that pointer is shown. TutorialStep6 runs the sub-steps it adds,
 * in that order. TutorialStep6Sub1 to Sub3 share one pattern: they scroll the map to a building
 * rect, point at it and complete on click, without acting on the building itself.
 */
using Scripts.UI.Rewards;

public class TutorialStep6 : BaseTutorialStep
{
    public TutorialStep6()
    {
        SubSteps.Add(new TutorialStep6Sub0());
        SubSteps.Add(new TutorialStep6Sub5());
        SubSteps.Add(new TutorialStep6Sub6());
    }
}

public class TutorialStep6Sub0 : BaseTutorialSubStep
{
    private CityMapPanel cityMap;

    /// <summary>
    /// The return-to-map event is sent only once the map has been found, and the map scrolls to the
    /// home building before the pointer appears.
    /// </summary>
    public override void PrepareRequirements()
    {
        cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        if (cityMap == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            mainStep.TutorialComplited();
            return;
        }

        TutorialManager.CheckToSendTutorialEvent("tutorial_returned_to_map");
        cityMap.MoveToTarget(cityMap.HomeRect);
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // Turned on before the pointer is shown; CompliteSubStep turns it off again, so the two
        // calls must stay paired.
        TutorialManager.SetXpTutorial(true);

        GetPanel().Init(PlayerRewardsPanel.PlayerExperience.TutorialTarget.gameObject, delegate
        {
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateB, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB0_TEXT));
    }

    /// <summary>
    /// Clears the XP flag before the base completion, so it is already off when the flow moves on.
    /// </summary>
    public override void CompliteSubStep()
    {
        TutorialManager.SetXpTutorial(false);
        base.CompliteSubStep();
    }
}

public class TutorialStep6Sub1 : BaseTutorialSubStep
{
    private CityMapPanel cityMap;

    public override void PrepareRequirements()
    {
        cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        if (cityMap == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            mainStep.TutorialComplited();
            return;
        }

        TutorialManager.CheckToSendTutorialEvent("tutorial_returned_to_map");
        // Same return-to-map event as TutorialStep6Sub0, sent before scrolling to the theatre
        // rect.
        cityMap.MoveToTarget(cityMap.RSSTheatreRect);
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init(cityMap.RSSTheatreRect.gameObject, delegate
        {
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateA, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB1_TEXT));
    }
}

public class TutorialStep6Sub2 : BaseTutorialSubStep
{
    private CityMapPanel cityMap;

    public override void PrepareRequirements()
    {
        cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        if (cityMap == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            mainStep.TutorialComplited();
            return;
        }

        cityMap.MoveToTarget(cityMap.EsportRect);
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init(cityMap.EsportRect.gameObject, delegate
        {
            CompliteSubStep();
        }, ArrowPosition.Top, TutorialState.StateA, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB2_TEXT));
    }
}

public class TutorialStep6Sub3 : BaseTutorialSubStep
{
    private CityMapPanel cityMap;

    public override void PrepareRequirements()
    {
        cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
        if (cityMap == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No city map panel");
            mainStep.TutorialComplited();
            return;
        }

        cityMap.MoveToTarget(cityMap.MusicFestRect);
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // The arrow sits to the left of this rect; the click only completes the sub-step.
        GetPanel().Init(cityMap.MusicFestRect.gameObject, delegate
        {
            CompliteSubStep();
        }, ArrowPosition.Left, TutorialState.StateA, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB3_TEXT));
    }
}
