/*
 * Shows level-up rewards one level at a time. Initialize loads a level's config, spawns its
 * rewards and plays the show animation, enabling the close button once it finishes. Close claims
 * the rewards, plays the hide animation, then shows the next queued level or closes the panel.
 * Levels added with AddLevelToShow are shown in the order they were queued.
 */
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.UI.Components;
using TMPro;
using UnityEngine;

namespace Scripts.UI.Panels.LevelUp
{
    public class LevelUpPanel : BasePanel
    {
        [SerializeField] private LevelUpRewardSpawner spawner;
        [SerializeField] private TextMeshProUGUI unlockText;
        [SerializeField] private LevelUpAnimator levelUpAnimator;
        [SerializeField] private LocalizedButton closeButton;

        /// <summary>
        /// Further levels waiting to be shown; the first level must be shown by calling Initialize
        /// directly.
        /// </summary>
        private readonly Queue<int> levelsToShow = new Queue<int>();

        private void OnEnable()
        {
            closeButton.Initialize(StringKey.LEVEL_UP_GREAT_BUTTON, Close);
        }

        public void Initialize(int level)
        {
            var config = Singleton<SettingsProvider>.Instance.XpLevelsConfig.GetLevel(level);
            var rewards = config.Rewards;
            
            // The close button stays disabled until the show animation completes.
            closeButton.SetInteractable(false);
            spawner.Initialize(rewards);
            unlockText.text = LocalizationProvider.GetString(config.Description);
            
            levelUpAnimator.Show(() =>
            {
                closeButton.SetInteractable(true);
            });
        }

        public void AddLevelToShow(int level)
        {
            levelsToShow.Enqueue(level);
        }

        /// <summary>
        /// The steps run in order: claim animation, hide animation, then the next level or the base
        /// close. The button stays disabled throughout.
        /// </summary>
        public override void Close()
        {
            closeButton.SetInteractable(false);
            spawner.ClaimReward(() =>
            {
                levelUpAnimator.Hide(() =>
                {
                    // A queued level re-runs Initialize without closing the panel.
                    if (levelsToShow.Count > 0)
                    {
                        Initialize(levelsToShow.Dequeue());
                    }
                    else
                    {
                        base.Close();
                    }
                });
            });
        }
    }
}
