/*
 * Advances open-parcel jobs when an OpenParcelJobEvent arrives. The parcel's type and origin come
 * from the parcel config looked up by the event ID. ParcelsJobFilter keeps the matching active
 * jobs, and the base processor's UpdateActiveJobs applies the event to them.
 */
using System.Collections.Generic;
using Scripts.Models.Player.Jobs;
using Scripts.PlayerData.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Processors.Abstract;
using Scripts.Services.Jobs.Providers.Objective.Processors.Filters;
using Scripts.Models.Settings.Parcels;
using Scripts.Core.Types;

namespace Scripts.Services.Jobs.Providers.Objective.Processors
{
	public class OpenParcelsJobProcessor : BaseObjectiveJobProcessor<OpenParcelJobEvent>
	{
		private readonly ParcelsJobFilter parcelsJobFilter;


		public OpenParcelsJobProcessor()
			: base(ObjectiveType.OpenParcels)
		{
			parcelsJobFilter = new ParcelsJobFilter();
		}


		public override void ProccessEvent(BaseEvent eventToProcess)
		{
			// A direct cast: a null event reaches the check below, while an event of a different
			// type throws.
			var openParcelJobEvent = (OpenParcelJobEvent)eventToProcess;

			if (openParcelJobEvent == null)
			{
				return;
			}

			// These stay empty when no config exists for the event ID, and the filter still runs
			// with them.
			var parcelType = string.Empty;
			var parcelOrigin = string.Empty;

			ParcelConfigModel config = Singleton<SettingsProvider>.Instance.ParcelsConfig.GetConfig(openParcelJobEvent.ID);

			if (config != null)
			{
				parcelType = config.Type;
				parcelOrigin = config.Origin;
			}

			List<ActiveJobModel> activeJobs = GetActiveJobs();

			activeJobs = parcelsJobFilter.Filter(activeJobs, parcelType, parcelOrigin);

			UpdateActiveJobs(activeJobs, openParcelJobEvent);
		}
	}
}
