/*
 * Achievement processor that accepts only events whose runtime type is exactly VideoViewedEvent,
 * and logs a message once it completes.
 */
using Scripts.Services.Achievements.Events;

namespace Scripts.Services.Achievements.Processors
{
	public class VideoTheaterAchievementProcessor : BaseAchievementEventProcessor
	{
		public VideoTheaterAchievementProcessor(int _valueNeededToCollect, int _collected, AchievementType _currentAchievementType)
			: base(_valueNeededToCollect, _collected, _currentAchievementType)
		{
		}

		public override bool SuitableEvent(BaseEvent eventToProcess)
		{
			return eventToProcess.GetType() == typeof(VideoViewedEvent);
		}

		/// <summary>
		/// Runs the base completion handling before logging, so the log line comes after it.
		/// </summary>
		protected override void OnEventComplited()
		{
			base.OnEventComplited();
			Logger.Log("VideoTheaterAchievementProcessor complited");
		}
	}
}
