/*
 * Builds the XP tutorial from three sub-steps. When it completes, it asks TutorialManager to start
 * the next available tutorial.
 */
namespace Scripts.Tutorial
{
	public class TutorialStepXp : BaseTutorialStep
	{
		public TutorialStepXp()
			: base()
		{
			SubSteps.Add(new TutorialStepXpSub1());
			SubSteps.Add(new TutorialStepXpSub2());
			SubSteps.Add(new TutorialStepXpSub3());
		}

		public override void TutorialComplited()
		{
			TutorialManager.StartAvailableTutorial();
		}
	}
}
