/// <summary>
/// Display data for one daily reward cell, read by DailyRewardElementView.
/// </summary>
public class DailyRewardElementModel
{
	public string DayText;
	public bool RewardTaken;
	public bool CurrentReward;
	public AwardModel Award;
}
