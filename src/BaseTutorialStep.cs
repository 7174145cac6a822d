/*
 * Runs a tutorial step as an ordered list of substeps. StartTutorial resets the cursor and starts
 * the first substep. A substep's CompliteSubStep, or SkipTutorialStep, advances to the next one.
 * Once no substep is left, the step reports completion to TutorialManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseTutorialStep {

    private int  index;

    protected List<BaseTutorialSubStep> SubSteps = new List<BaseTutorialSubStep>();

    public virtual void StartTutorial()
    {
        // Starts at -1 so that the first advance lands on index 0.
        index = -1;

        DoNextTutorialStep();
    }

    public void SkipTutorialStep()
    {
        DoNextTutorialStep();
    }

    /// <summary>
    /// Executing Tutorial step
    /// </summary>
    public virtual void DoNextTutorialStep()
    {
        // Advances only while a later substep exists; an empty list completes at once. For
        // example, with 3 substeps and index 2, 2 > 2 fails, so the step completes.
        if(SubSteps.Count > 0 && SubSteps.Count - 1 > index)
        {
            index++;
            Logger.Log(LogMode.Warning, LoggerLogType.Tutorial, string.Format("start {0}", SubSteps[index].GetType()));
            SubSteps[index].StartSubStep(this);
        }
        else
        {
            TutorialComplited();
        }
    }

    /// <summary>
    /// Complete current step 
    /// </summary>
    public virtual void TutorialComplited()
    {
        TutorialManager.TutorialComplited(GetType());

        Logger.Log(LogMode.Normal, LoggerLogType.Tutorial, GetType(), " complited");
    }

    public void GoToTutorialStep(Type type)
    {
        for(int i = 0; i < SubSteps.Count; i++)
        {
            if(SubSteps[i].GetType() == type) 
            {
                // Sets the index one before the match, so the next DoNextTutorialStep starts that
                // substep; nothing is started here.
                index = i - 1;
                return;
            }
        }
        Debug.LogError("No such type in list " + type);
    }
}
