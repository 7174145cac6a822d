using UnityEngine;

/// <summary>
/// A sub-step runs Start, then PrepareRequirements, then ProcessSubStep, and must call
/// CompliteSubStep to move its parent step on.
/// </summary>
public abstract class BaseTutorialSubStep {

    /// <summary>
    /// Parent of current substep
    /// </summary>
    protected BaseTutorialStep mainStep;

    /// <summary>
    /// Start current substep
    /// </summary>
    /// <param name="step">Parant substep</param>
    public virtual void StartSubStep(BaseTutorialStep step)
    {
        // The parent must be stored before PrepareRequirements, because completing the sub-step
        // reports back through it.
        mainStep = step;
        PrepareRequirements();        
    }

    /// <summary>
    /// Loading part of tutorial step if it's neccessary
    /// </summary>
    public virtual void PrepareRequirements()
    {
        // Overrides that load something first must call ProcessSubStep themselves once ready, or
        // the sub-step never runs.
        ProcessSubStep();
    }

    /// <summary>
    /// Process current substep
    /// </summary>
    public abstract void ProcessSubStep();

    /// <summary>
    /// Complite current substep and starting next
    /// </summary>
    public virtual void CompliteSubStep()
    {
        // A sub-step completed without being started through a parent only logs an error and
        // advances nothing.
        if(mainStep != null)
        {
            mainStep.DoNextTutorialStep();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "no main step for tutorial substep " + GetType());
        }
    }

    public static TutorialPanel GetPanel()
    {
        return ScreenController.Instance.Show<TutorialPanel>(false);
    }
}
