/*
 * Shows one reward's icon and amount, and on claim counts the amount down in at most five steps
 * while FlyAnimationView sends icons to a target. Each step passes the amount it removed to the
 * onAdd callback. The completion callback runs only after both the countdown and the fly animation
 * have ended, whichever ends last calling CheckCompleteAction with both conditions true.
 * Initialize must run before ClaimReward to set the amount, the step size and the sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scripts.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI.Rewards.Fly
{
    public class FlyItemView : MonoBehaviour
    {
        private const int DIVIDER = 5;
        private const float TIMEOUT_SEC = 0.075f;

        [SerializeField] private Image iconImage;
        [SerializeField] private TextMeshProUGUI countText;

        [SerializeField] private FlyAnimationView flyAnimationView;

        [SerializeField] private List<GameObject> additionalElements;

        private int currentCount;
        private int deltaCount;

        private Action<int> onAddAction;
        private Action onCompleteAction;

        private bool isCountDownCompleted;

        private Sprite flyRewardSprite;

        public int MaxCount { get; private set; }

        private bool isBlocked;

        private void Awake()
        {
        }

        public RewardItemType ItemType { get; private set; }

        public void Initialize(Sprite iconSprite, Sprite rewardSprite, RewardItemType type, int count)
        {
            ItemType = type;

            flyAnimationView.Initialize(ItemType);

            SetVisible(true);

            iconImage.sprite = iconSprite;

            flyRewardSprite = rewardSprite;

            MaxCount = count;

            currentCount = MaxCount;

            // The step size is the amount divided by five, rounded up: 12 gives 3, 7 gives 2, and
            // 0 gives 0, in which case the countdown loop never runs.
            deltaCount = Mathf.CeilToInt(1f * currentCount / DIVIDER);

            isBlocked = false;

            UpdateCountText();
        }

        public void SetBlock(bool value)
        {
            isBlocked = value;
        }

        public void ClaimReward(Vector3 position, Action<int> onAdd, Action onComplete)
        {
            onAddAction = onAdd;

            isCountDownCompleted = false;
            onCompleteAction = onComplete;

            // A blocked item completes without counting down, calling onAdd or flying icons, and
            // its displayed amount stays unchanged.
            if (isBlocked)
            {
                onCompleteAction.SafeInvoke();
            }
            else
            {
                // CheckCompleteAction is also the fly callback. If the fly animation finishes at
                // once, the check finds the countdown not done and does nothing, and the
                // coroutine's final check runs the callback instead.
                flyAnimationView.StartAnimation(MaxCount, position, flyRewardSprite, CheckCompleteAction);

                StartCoroutine(UpdateCountCoroutine());
            }
        }

        private void UpdateCountText()
        {
            countText.text = currentCount.ToString();
        }

        private IEnumerator UpdateCountCoroutine()
        {
            while (currentCount > 0)
            {
                var prevCount = currentCount;
                currentCount -= deltaCount;
                // The last step is clamped: with 7 and a step of 2, the amounts shown are 5, 3, 1
                // and 0, and the final onAdd gets 1, so the values passed out add up to the
                // starting amount.
                currentCount = Mathf.Max(currentCount, 0);

                UpdateCountText();

                onAddAction.SafeInvoke(prevCount - currentCount);

                if (currentCount <= 0)
                {
                    SetVisible(false);
                }

                yield return new WaitForSeconds(TIMEOUT_SEC);
            }

            // This also hides the view when the amount started at zero and the loop never ran.
            SetVisible(false);

            isCountDownCompleted = true;

            CheckCompleteAction();
        }

        private void CheckCompleteAction()
        {
            if (isCountDownCompleted && flyAnimationView.IsCompleted)
            {
                onCompleteAction.SafeInvoke();
            }
        }

        private void SetVisible(bool value)
        {
            countText.gameObject.SetActive(value);
            iconImage.gameObject.SetActive(value);

            if (additionalElements != null)
            {
                additionalElements.ForEach(e => e.SetActive(value));
            }
        }
    }
}
