/*
 * Renders one daily reward cell from a DailyRewardElementModel. It picks the background, sets the
 * taken mark and day label, and passes the award to an AwardView, which ClaimRewards later
 * forwards to.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardElementView : MonoBehaviour
{
	[SerializeField]
	private Sprite currentRewardBackgroundSprite;
	[SerializeField]
	private Sprite takenRewardBackgroundSprite;
	[SerializeField]
	private Sprite canTakeRewardBackgroundSprite;

	[SerializeField]
	private Image backgroundImage;
	[SerializeField]
	private Image takenImage;
	[SerializeField]
	private TextMeshProUGUI dayText;

	[SerializeField]
	private AwardView awardView;

	private DailyRewardElementModel dailyRewardElementModel;

	public void Init(DailyRewardElementModel _dailyRewardElementModel)
	{
		dailyRewardElementModel = _dailyRewardElementModel;
		CreateUI();
	}

	public void ClaimRewards(Action onComplete)
	{
		awardView.ClaimRewards(onComplete);
	}

	private void CreateUI()
	{
		backgroundImage.sprite = GetRewardBackground();
		// The taken mark follows RewardTaken only, even on the current cell.
		takenImage.enabled = dailyRewardElementModel.RewardTaken;

		dayText.text = dailyRewardElementModel.DayText;

		awardView.Init(dailyRewardElementModel.Award);
	}

	private Sprite GetRewardBackground()
	{
		// CurrentReward wins over RewardTaken, so a cell flagged as both uses the current
		// background.
		if (dailyRewardElementModel.CurrentReward)
		{
			return currentRewardBackgroundSprite;
		}

		return dailyRewardElementModel.RewardTaken ? takenRewardBackgroundSprite : canTakeRewardBackgroundSprite;
	}
}
