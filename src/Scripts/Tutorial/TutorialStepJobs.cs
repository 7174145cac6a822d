/*
 * Builds the jobs tutorial from four sub-steps, added in order Sub1 to Sub4. Its TutorialComplited
 * override does nothing.
 */
namespace Scripts.Tutorial
{
	public class TutorialStepJobs : BaseTutorialStep
	{
		public TutorialStepJobs()
			: base()
		{
			SubSteps.Add(new TutorialStepJobsSub1());
			SubSteps.Add(new TutorialStepJobsSub2());
			SubSteps.Add(new TutorialStepJobsSub3());
			SubSteps.Add(new TutorialStepJobsSub4());
		}

		public override void TutorialComplited()
		{
		}
	}
}
