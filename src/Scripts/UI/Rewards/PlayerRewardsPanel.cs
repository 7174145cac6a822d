/*
 * Publishes its serialized experience and reward views through static properties while enabled and
 * clears them when disabled. The reward fly classes can therefore reach these views only while
 * this panel is active.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI.Rewards
{
    public class PlayerRewardsPanel : MonoBehaviour
    {
        [SerializeField] private PlayerExperienceView playerExperienceView;
        [SerializeField] private AnimatedRewardView animatedRewardView;

        public static PlayerExperienceView PlayerExperience { get; private set; }

        public static AnimatedRewardView AnimatedReward { get; private set; }

        private void OnEnable()
        {
            PlayerExperience = playerExperienceView;
            AnimatedReward = animatedRewardView;
        }

        private void OnDisable()
        {
            PlayerExperience = null;
            AnimatedReward = null;
        }
    }
}
