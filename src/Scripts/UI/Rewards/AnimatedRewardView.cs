/*
 * Shows one reward type's icon with a counter that starts at the player's current balance minus
 * the amount being awarded, so AddCount can raise it as reward pieces arrive. Initialize picks the
 * sprite and the starting count, activates the show/hide animator and plays its show animation.
 * Hide plays the hide animation, deactivates the animated object and then invokes the caller's
 * callback. Balances are read from the shared player data singleton at the moment Initialize runs.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Types;
using Scripts.Extensions;

namespace Scripts.UI.Rewards
{
    public class AnimatedRewardView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform targetTransform;

        [SerializeField]
        private BlinkAnimator blinkAnimator;

        [SerializeField]
        private ShowHideAnimator showHideAnimator;

        [SerializeField]
        private TextMeshProUGUI countText;

        [SerializeField]
        private Image iconImage;

        [SerializeField]
        private Sprite coinsSprite;

        [SerializeField]
        private Sprite gemsSprite;

        [SerializeField]
        private Sprite parcelsSprite;

        [SerializeField]
        private Sprite ticketsSprite;

        /// <summary>
        /// The displayed value only; changing it never writes back to player data.
        /// </summary>
        private int count;

        public RectTransform Target
        {
            get
            {
                return this.targetTransform;
            }
        }

        private void Awake()
        {
            // Starts hidden, so nothing shows until Initialize activates the object and plays the
            // show animation.
            this.showHideAnimator.gameObject.SetActive(false);
        }

        public void Initialize(RewardItemType itemType, int targetCount, Action onShowComplete)
        {
            this.iconImage.sprite = GetSprite(itemType);

            // Clamped at zero. With 50 coins and a target of 120, 50 - 120 = -70 becomes 0. With
            // 200 coins, the counter starts at 80 and rises toward 200.
            this.count = Mathf.Max(GetCount(itemType) - targetCount, 0);
            this.UpdateView();

            this.showHideAnimator.gameObject.SetActive(true);
            this.showHideAnimator.Show(onShowComplete);
        }

        public void AddCount(int value)
        {
            this.count += value;
            this.UpdateView();
        }

        public void Animate()
        {
        }

        public void Hide(Action onComplete)
        {
            this.showHideAnimator.Hide(() =>
            {
                // Deactivation happens inside the completion callback, after the hide animation
                // ends and before the caller is notified.
                this.showHideAnimator.gameObject.SetActive(false);
                onComplete.SafeInvoke();
            });
        }

        private void UpdateView()
        {
            // countText is optional; without it the count still changes but nothing is displayed.
            if (this.countText != null)
            {
                this.countText.text = this.count.ToString();
            }
        }

        /// <summary>
        /// Tickets count only the ESport_1 type. Unknown item types count as zero, so Initialize
        /// then starts from 0.
        /// </summary>
        private int GetCount(RewardItemType itemType)
        {
            PlayerDataModel model = Singleton<global::PlayerData>.Instance.DataModel;

            switch (itemType)
            {
                case RewardItemType.Coins:
                    return model.Cash.Coins;
                case RewardItemType.Gems:
                    return model.Cash.Gems;
                case RewardItemType.Parcels:
                    return model.Parcels.Count;
                case RewardItemType.Tickets:
                    return model.Tickets.GetTicketsCount(TicketType.ESport_1);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Unrecognised types fall back to the coins sprite.
        /// </summary>
        private Sprite GetSprite(RewardItemType itemType)
        {
            switch (itemType)
            {
                case RewardItemType.Coins:
                    return this.coinsSprite;
                case RewardItemType.Gems:
                    return this.gemsSprite;
                case RewardItemType.Parcels:
                    return this.parcelsSprite;
                case RewardItemType.Tickets:
                    return this.ticketsSprite;
                default:
                    return this.coinsSprite;
            }
        }
    }
}
