/*
 * Shows a daily reward panel that rebuilds one cloned row per configured reward day each time it
 * opens. Show re-enables the collect button and reads the current reward day before CreateUI
 * builds the rows, so every row is compared against that day. Collecting takes the reward,
 * disables the button and hands Close to the current day's row as its completion callback. Closing
 * may then start a tutorial.
 */
using Scripts.Core.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPanel : BasePanel
{
    [SerializeField] private TextMeshProUGUI collectButtonLabel;
    [SerializeField] private RectTransform rewardRectTransformObject;
    [SerializeField] private GameObject objectToClone;
    [SerializeField] private Button collectButton;

    private int currentDayReward;
    private DailyRewardElementView currentDailyRewardElementView;

    public override void Show()
    {
        base.Show();
        collectButton.interactable = true;

        currentDayReward = DailyReward.GetDailyRewardDay();
        CreateUI();
    }

    private void CreateUI()
    {
        TutorialManager.CheckToSendTutorialEvent("tutorial_returned");
        DailyAwardCollection rewards = Singleton<SettingsProvider>.Instance.DailyRewardCollection;

        // Rows from an earlier Show are destroyed, but the hidden template is kept because the
        // next loop clones it.
        foreach (Transform child in rewardRectTransformObject)
        {
            if (child.gameObject != objectToClone)
            {
                Destroy(child.gameObject);
            }
        }

        foreach (DailyRewardConfigModel reward in rewards)
        {
            // With currentDayReward 3, day 2 is marked taken, day 3 current, and day 4 neither.
            DailyRewardElementModel dailyRewardElementModel = new DailyRewardElementModel
            {
                Award = reward.Award,
                DayText = string.Format("{0} {1}", LocalizationProvider.GetString(StringKey.DAY), reward.Day),
                CurrentReward = reward.Day == currentDayReward,
                RewardTaken = reward.Day < currentDayReward
            };

            GameObject go = Instantiate(objectToClone, rewardRectTransformObject);
            go.SetActive(true);

            DailyRewardElementView view = go.GetComponent<DailyRewardElementView>();
            view.Init(dailyRewardElementModel);

            if (reward.Day == currentDayReward)
            {
                // The collect handler claims through this stored view, so it must be the row for
                // the current day.
                currentDailyRewardElementView = view;
            }
        }
    }


    #region On Button Click
    public void OnCollectRewardClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        DailyReward.TakeDailyReward();
        // The button stays disabled until Show runs again.
        collectButton.interactable = false;

        // Close is passed as a callback to ClaimRewards instead of being called here.
        currentDailyRewardElementView.ClaimRewards(Close);
    }
    #endregion

    public override void Close()
    {
        base.Close();

        if (!TutorialManager.AlreadyShownInSessionStep1 && Singleton<PlayerData>.Instance.DataModel.Characters.Has4BasicCharacters())
        {
            TutorialManager.CheckToStartESportTutorial();
        }
    }

    public override void OnLocalizationUpdated()
    {
        collectButtonLabel.text = LocalizationProvider.GetString(StringKey.ESPORT_COLLECT);
        base.OnLocalizationUpdated();
    }
}
