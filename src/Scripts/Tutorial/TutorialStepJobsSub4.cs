/*
 * Last jobs sub-step; its ProcessSubStep does nothing.
 */
namespace Scripts.Tutorial
{
	public class TutorialStepJobsSub4 : BaseTutorialSubStep
	{
		public TutorialStepJobsSub4()
			: base()
		{
		}

		public override void ProcessSubStep()
		{
		}
	}
}
