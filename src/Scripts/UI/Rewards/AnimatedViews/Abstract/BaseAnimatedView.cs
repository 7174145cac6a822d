/*
 * Base for counters that show one player balance. Subclasses subscribe to change events in
 * AddListeners, which runs on enable, and unsubscribe in RemoveListeners on disable, passing new
 * values through SetCount. AddCount lets reward animations bump the shown number directly, and
 * Animate plays the blink.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Extensions;

namespace Scripts.UI.Rewards.AnimatedViews.Abstract
{
    public class BaseAnimatedView : MonoBehaviour
    {
        [SerializeField]
        protected RectTransform TargetTransform;

        [SerializeField]
        protected BlinkAnimator Animator;

        [SerializeField]
        protected TextMeshProUGUI CountText;
        protected int Count;

        [SerializeField]
        protected AddRewardReason AddReasonFilter = AddRewardReason.Undeffined;

        public RectTransform Target
        {
            get
            {
                return this.TargetTransform;
            }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
            this.AddListeners();
        }

        protected virtual void OnDisable()
        {
            this.RemoveListeners();
        }

        protected virtual void AddListeners() { }

        protected virtual void RemoveListeners() { }

        protected virtual void SetCount(int count, AddRewardReason reason)
        {
            // Updates carrying the filter reason are ignored, so a view can keep a count it
            // advances by hand. Undeffined updates always apply, which means the default
            // Undeffined filter skips nothing.
            if (reason != AddRewardReason.Undeffined && reason == this.AddReasonFilter)
            {
                return;
            }

            this.Count = count;
            this.UpdateView();
        }

        public void AddCount(int value)
        {
            this.Count += value;
            this.UpdateView();
        }

        private void UpdateView()
        {
            this.CountText.text = this.Count.ToString();
        }

        public void Animate()
        {
            this.Animator.Blink();
        }
    }
}
