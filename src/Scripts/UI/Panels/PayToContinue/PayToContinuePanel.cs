/*
 * Offers to revive the squad for a price after a game over, and shows any non-XP rewards earned so
 * far. Awake localizes the static texts. Setup then zeroes the XP in the end-game model, stores
 * the manager and the two callbacks, wires the buttons and fills in the price and the rewards. A
 * revive asks the manager to process the purchase, and only its success callback closes the panel
 * and runs onPayToContinueSuccess. Cancel runs its callback and then closes.
 */
using System;
using Scripts.UI.Components.BattleRewards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Gameplay.PayToContinue;

namespace Scripts.UI.Panels.PayToContinue
{
    public class PayToContinuePanel : BasePanel
    {
        [SerializeField]
        private TextMeshProUGUI descText;
        [SerializeField]
        private TextMeshProUGUI payToContinueButtonText;
        [SerializeField]
        private TextMeshProUGUI cancelButtonText;

        [SerializeField]
        private Button payToContinueButton;
        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private BattleRewardsView battleRewardsView;

        [SerializeField]
        private Image titleImage;

        PayToContinueManager payToContinueManager;
        EndGameModel endGameModel;
        Action onPayToContinueSuccess;
        Action onPayToContinueCancel;

        protected override void Awake()
        {
            base.Awake();
            blockInputClose = true;
            LocalizeElements();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            payToContinueButton.onClick.RemoveAllListeners();
            cancelButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The button listeners are removed only in OnDestroy, so each call to Setup adds one more
        /// handler to each button.
        /// </summary>
        public void Setup(PayToContinueManager payToContinueManager, EndGameModel endGameModel, Action onPayToContinueSuccess, Action onPayToContinueCancel)
        {
            //Xp not accrued during wins when player has game over
            endGameModel.XpCount = 0;

            this.payToContinueManager = payToContinueManager;
            this.endGameModel = endGameModel;
            this.onPayToContinueSuccess = onPayToContinueSuccess;
            this.onPayToContinueCancel = onPayToContinueCancel;

            payToContinueButton.onClick.AddListener(OnReviveButtonClick);
            cancelButton.onClick.AddListener(OnCancelButtonClick);

            UpdateUI();
        }

        void LocalizeElements()
        {
            descText.text = LocalizationProvider.GetString(StringKey.PAY_TO_CONTINUE_DESCRIPTION);
            cancelButtonText.text = LocalizationProvider.GetString(StringKey.PAY_TO_CONTINUE_CANCEL_BUTTON);

            titleImage.sprite = ResourcesManager.GetSprite("squad_revive");
        }

        protected void UpdateUI()
        {
            // The localized accept text is a format string, and the price from the manager is
            // inserted into its placeholder.
            payToContinueButtonText.text = string.Format(LocalizationProvider.GetString(StringKey.PAY_TO_CONTINUE_ACCEPT_BUTTON), payToContinueManager.GetPrice());

            // The rewards view is shown only when there is a reward other than XP, and it is
            // initialized only in that case. The XP count was set to zero in Setup.
            bool hasRewardWithoutXp = endGameModel.HasRewardWithoutXp();

            battleRewardsView.gameObject.SetActive(hasRewardWithoutXp);

            if (hasRewardWithoutXp)
            {
                battleRewardsView.Initialize(endGameModel);
            }
        }

        void OnReviveButtonClick()
        {
            // Nothing happens unless the manager invokes this callback. The panel closes before
            // the success action runs.
            payToContinueManager.ProcessBuyRevive(() =>
            {
                Close();
                onPayToContinueSuccess?.Invoke();
            });
        }

        void OnCancelButtonClick()
        {
            // In this case the callback runs before the panel closes, which is the reverse of the
            // revive path.
            onPayToContinueCancel?.Invoke();
            Close();
        }
    }
}
