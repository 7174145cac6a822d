/*
 * Data object: a template, job type and difficulty chosen before an active job is built.
 */
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Templates;

namespace Scripts.Services.Jobs.Models
{
	public class JobPresetModel
	{
		public JobTemplateModel Template;
		public JobType Type;
		public int Difficulty;
	}
}
