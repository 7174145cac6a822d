/*
 * Shows an esport tournament result with landscape and portrait layouts filled side by side, so a
 * rotation only toggles which one is active. Init fills both layouts, selects the current one
 * through OnChangeOrientation and re-enables both collect buttons. Collecting disables both
 * buttons and asks the active rewards container to claim, passing Close to run afterwards.
 * currentRewardsContainersView is null until Init or an orientation change sets it.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI.Panels.EsportReward
{
    public class ESportRewardPanel : BasePanel
    {
        [SerializeField]
        private Rewards.Fly.FlyItemsListContainersView horizontalRewardsContainersView;

        [SerializeField]
        private Rewards.Fly.FlyItemsListContainersView verticalRewardsContainersView;

        [SerializeField]
        private Button horizontalCollectButton;

        [SerializeField]
        private Button verticalCollectButton;

        [SerializeField]
        private Image horizontalResultIcon;

        [SerializeField]
        private TextMeshProUGUI horizontalTotalRaiting;

        [SerializeField]
        private EsportRewardItem[] horizontalEsportItems;

        [SerializeField]
        private Image verticalResultIcon;

        [SerializeField]
        private TextMeshProUGUI verticalTotalRaiting;

        [SerializeField]
        private EsportRewardItem[] verticalEsportItems;

        [SerializeField]
        private TextMeshProUGUI collectButtonLabel;

        [SerializeField]
        private TextMeshProUGUI collectButtonLabelHorizontal;

        [SerializeField]
        private Sprite defeatSprite;

        private Rewards.Fly.FlyItemsListContainersView currentRewardsContainersView;

        public void Init(ESportTournamentResult tournamentResult, int newRaiting)
        {
            InitHorizontal(tournamentResult, newRaiting);
            InitVertical(tournamentResult, newRaiting);
            OnChangeOrientation(UIRoot.Instance.CurrentOrientation);

            horizontalCollectButton.interactable = true;
            verticalCollectButton.interactable = true;
        }

        private void InitHorizontal(ESportTournamentResult tournamentResult, int newRaiting)
        {
            // After the first round with a negative delta, every later item is set up with
            // forceLose true; the losing round itself gets false. Deltas +5, −3, +2 give false,
            // false, true.
            bool forceLose = false;

            for (int i = 0; i < horizontalEsportItems.Length; i++)
            {
                horizontalEsportItems[i].Init(tournamentResult, i, forceLose);

                // ScorePointsDelta needs at least as many entries as there are items.
                if (tournamentResult.ScorePointsDelta[i] < 0)
                {
                    forceLose = true;
                }
            }

            horizontalTotalRaiting.text = LocalizationProvider.GetString(StringKey.ESPORT_RESULT_RAITING, newRaiting);

            // The defeat sprite is used when fewer rounds were won than there are items, for
            // example 2 wins with 3 items.
            if (tournamentResult.RoundsWin < horizontalEsportItems.Length)
            {
                horizontalResultIcon.overrideSprite = defeatSprite;
            }
        }

        private void InitVertical(ESportTournamentResult tournamentResult, int newRaiting)
        {
            bool forceLose = false;

            for (int i = 0; i < verticalEsportItems.Length; i++)
            {
                verticalEsportItems[i].Init(tournamentResult, i, forceLose);

                if (tournamentResult.ScorePointsDelta[i] < 0)
                {
                    forceLose = true;
                }
            }

            verticalTotalRaiting.text = LocalizationProvider.GetString(StringKey.ESPORT_RESULT_RAITING, newRaiting);

            if (tournamentResult.RoundsWin < verticalEsportItems.Length)
            {
                verticalResultIcon.overrideSprite = defeatSprite;
            }
        }

        protected override void OnChangeOrientation(Orientation orientation)
        {
            horizontalRewardsContainersView.gameObject.SetActive(orientation.Equals(Orientation.Landscape));
            verticalRewardsContainersView.gameObject.SetActive(orientation.Equals(Orientation.Portrait));

            // Any orientation other than Landscape makes the vertical view the one used for
            // claiming.
            currentRewardsContainersView = orientation == Orientation.Landscape
                ? horizontalRewardsContainersView
                : verticalRewardsContainersView;
        }

        public void OnCollectButton()
        {
            // Both buttons are disabled so a second press in either layout cannot start another
            // claim.
            horizontalCollectButton.interactable = false;
            verticalCollectButton.interactable = false;

            currentRewardsContainersView.ClaimReward(Close);
        }

        public override void OnLocalizationUpdated()
        {
            // Both layouts get the same localized label before the base localization update runs.
            collectButtonLabel.text = LocalizationProvider.GetString(StringKey.ESPORT_COLLECT);
            collectButtonLabelHorizontal.text = LocalizationProvider.GetString(StringKey.ESPORT_COLLECT);

            base.OnLocalizationUpdated();
        }
    }
}
