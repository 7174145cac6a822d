/*
 * Objective event carrying the ID of an opened parcel.
 */
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;

namespace Scripts.Services.Jobs.Providers.Objective.Events
{
	public class OpenParcelJobEvent : BaseObjectiveJobEvent
	{
		public string ID;
	}
}
