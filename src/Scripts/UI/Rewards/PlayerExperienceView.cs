/*
 * Displays the player's level, the XP text and a slider for progress within the current level, and
 * animates XP gains step by step, including level ups. It initializes from the stored experience
 * whenever an account loads and precomputes the XP span of each level. Only one UpdateUI coroutine
 * runs at a time: AddCount raises the target XP during reward claims, while OnXpChange restarts
 * the animation toward the stored value for other reasons. CompleteAddEvent and IsAnimated let
 * callers wait for the animation to end. UpdateLevelUpText refreshes the level text, plays a sound
 * and opens or extends the level up panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Extensions;
using Scripts.Models.Settings.XpLevels;
using Scripts.Services.XPCalculation;
using Scripts.UI.Panels.LevelUp;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI.Rewards
{
    using PlayerData = global::PlayerData;
    public class PlayerExperienceView : MonoBehaviour
    {
        private const string SHOW_STATE = "Show";
        private const string LEVEL_UP = "LevelUp";
        private const string MAIN_SCREEN = "MainScreen";

        [SerializeField] private TextMeshProUGUI levelText;
        [SerializeField] private TextMeshProUGUI experiance;
        [SerializeField] private Slider slider;

        [SerializeField] private Animator animator;

        [SerializeField] private RectTransform target;
        [SerializeField] private RectTransform tutorialTarget;

        [SerializeField] private AudioClip levelUpSound;
        /// <summary>
        /// Raised when an XP animation finishes, either after reaching the target XP or on reaching
        /// the last configured level.
        /// </summary>
        public event Action CompleteAddEvent;

        /// <summary>
        /// True from the start of UpdateUI until it finishes, so callers know whether to wait for
        /// CompleteAddEvent.
        /// </summary>
        public bool IsAnimated { get; private set; }
        public RectTransform Target => target;
        public RectTransform TutorialTarget => tutorialTarget;

        private int CurrentLevel
        {
            get => currentLevel;
            set
            {
                currentLevel = value;
                levelText.text = currentLevel.ToString();
            }
        }

        private int SliderXpValue
        {
            get => sliderXpValue;
            set
            {
                sliderXpValue = value;
                slider.value = sliderXpValue;
            }
        }

        /// <summary>
        /// The animation changes this backing field directly, so the level text changes only when
        /// CurrentLevel is assigned, as UpdateLevelUpText does.
        /// </summary>
        private int currentLevel = 1;
        private int sliderXpValue;

        /// <summary>
        /// currentXp is the total XP already shown, and expectedXp is the total the animation moves
        /// toward.
        /// </summary>
        private int currentXp;
        private int expectedXp;

        /// <summary>
        /// Maps each level to the XP needed within that level, not to the cumulative total.
        /// </summary>
        private Dictionary<int, int> maxXpMap = new Dictionary<int, int>();

        private Coroutine updateUICoroutine = null;

        private void OnEnable()
        {
            ScreenController.Instance.TopPanelChanged += TopPanelChanged;
            PlayerDataModel.ExperienceUpdateEvent += OnXpChange;
        }

        private void OnDisable()
        {
            ScreenController.Instance.TopPanelChanged -= TopPanelChanged;
            PlayerDataModel.ExperienceUpdateEvent -= OnXpChange;
        }

        private void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so account loads are heard even while
            // the object is disabled.
            AccountManager.OnLoadLocalAccount += Initialize;
            AccountManager.OnLoadRemoteAccount += Initialize;
        }

        private void OnDestroy()
        {
            AccountManager.OnLoadLocalAccount -= Initialize;
            AccountManager.OnLoadRemoteAccount -= Initialize;
        }

        public void Show(Action onComplete)
        {
            SetShowState(true);
            StartCoroutine(Delay(0.5f, onComplete));
        }

        public void Hide(Action onComplete)
        {
            SetShowState(false);
            StartCoroutine(Delay(0.5f, onComplete));
        }

        /// <summary>
        /// Calls made while an animation runs only raise the target, and the running loop picks up
        /// the new expectedXp.
        /// </summary>
        public void AddCount(int count)
        {
            expectedXp += count;

            if (updateUICoroutine == null)
            {
                updateUICoroutine = StartCoroutine(UpdateUI());
            }
        }

        private void Initialize()
        {
            Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.ResetEvent -= SetStartValues;
            // Removing the handler before adding it keeps it attached only once, even when local
            // and remote account loads both call Initialize.
            Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.ResetEvent += SetStartValues;

            GenerateMaxXpMap();
            SetStartValues();

            XPCalculationService.ApplyXPOffset();
        }

        private void SetStartValues()
        {
            this.currentXp = Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Experience;
            expectedXp = this.currentXp;

            CurrentLevel = Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Level;

            XpLevelConfigModel config = SettingsProvider.Instance.XpLevelsConfig.GetLevel(CurrentLevel);

            var endXp = config.EndXp;
            var xpInLevel = this.currentXp;

            // Example for level 2, with cumulative ends of 100 and 250 and a total of 180 XP: the
            // slider range becomes 150 and its value 80, shown as "80/150". Level 1 uses its end
            // and total unchanged.
            if (currentLevel - 1 > 0)
            {
                var prevLevel = currentLevel - 1;

                var prevConfig = SettingsProvider.Instance.XpLevelsConfig.GetLevel(prevLevel);

                endXp -= prevConfig.EndXp;
                xpInLevel -= prevConfig.EndXp;
            }

            slider.maxValue = endXp;
            SliderXpValue = xpInLevel;

            SetExperianceText(SliderXpValue, endXp);
        }

        private void GenerateMaxXpMap()
        {
            maxXpMap.Clear();

            foreach (var level in SettingsProvider.Instance.XpLevelsConfig.GetMaxLevels())
            {
                var xp = GetMaxXpForLevel(level.Key);
                maxXpMap.Add(level.Key, xp);
            }
        }

        private void OnXpChange(AddRewardReason reason)
        {
            // XP changes with these reasons are ignored here, and the bar is left as it is.
            if (reason == AddRewardReason.JobReward || reason == AddRewardReason.LevelUp || reason == AddRewardReason.DailyReward || reason == AddRewardReason.EndBattle ||
                reason == AddRewardReason.Esport)
            {
                return;
            }

            // At or beyond the last level's end XP, there is nothing more to fill.
            if (currentXp >= SettingsProvider.Instance.XpLevelsConfig.GetLastLevel().EndXp)
            {
                return;
            }

            // A running animation is stopped and restarted toward the stored total, and IsAnimated
            // stays true across the restart.
            if (updateUICoroutine != null)
            {
                StopCoroutine(updateUICoroutine);
                updateUICoroutine = null;
            }

            expectedXp = Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Experience;

            updateUICoroutine = StartCoroutine(UpdateUI());
        }

        private IEnumerator UpdateUI()
        {
            SetShowState(true);

            IsAnimated = true;

            yield return StartCoroutine(Delay());

            // This lookup throws if currentLevel has no entry, because the map holds only the
            // levels returned by GetMaxLevels.
            var maxXpForLevel = maxXpMap[currentLevel];

            slider.maxValue = maxXpForLevel;


            while (currentXp < expectedXp)
            {
                // Each step moves 5 percent of the remaining XP, rounded up, but never more than
                // one thirtieth of the level range. With 400 left and a range of 150, 5 percent is
                // 20 and the cap is 5, so the step is 5. With 30 left, the step is 2.
                var delta = Mathf.CeilToInt((expectedXp - currentXp) * 0.05f);

                var trashhold = Mathf.CeilToInt(slider.maxValue / 30.0f);

                if (delta > trashhold)
                {
                    delta = trashhold;
                }

                // The step is cut so the slider stops exactly at the level end: a value of 148 in
                // a range of 150 turns a step of 5 into 2. The remaining XP carries into the next
                // level on later passes.
                if (slider.maxValue < slider.value + delta)
                {
                    delta = Mathf.RoundToInt(slider.maxValue - slider.value);
                }

                currentXp += delta;
                SliderXpValue += delta;

                SetExperianceText(sliderXpValue, maxXpForLevel);

                if (sliderXpValue >= maxXpForLevel)
                {
                    // Reaching the last configured level ends the animation here without calling
                    // SetStartValues, which leaves the bar full.
                    if (!maxXpMap.ContainsKey(currentLevel + 1))
                    {
                        yield return StartCoroutine(Delay());
                        SetShowState(false);
                        updateUICoroutine = null;
                        IsAnimated = false;
                        CompleteAddEvent.SafeInvoke();
                        yield break;
                    }
                    else
                    {
                        // Triggers the level up animation, then restarts the bar empty with the
                        // next level's range.
                        SetLevelUpState();

                        currentLevel++;
                        SliderXpValue = 0;
                        maxXpForLevel = maxXpMap[currentLevel];
                        slider.maxValue = maxXpForLevel;
                        SetExperianceText(sliderXpValue, maxXpForLevel);
                    }
                }

                // Even a zero delay pauses until a later frame, so each step is drawn.
                yield return StartCoroutine(Delay(0));
            }

            yield return StartCoroutine(Delay());

            updateUICoroutine = null;

            SetShowState(false);

            CompleteAddEvent.SafeInvoke();

            IsAnimated = false;

            // Resyncs the level, XP and slider from the stored data, correcting any difference
            // from the animated values.
            SetStartValues();
        }

        private IEnumerator Delay(float delay = 0.5f)
        {
            yield return new WaitForSeconds(delay);
        }

        private IEnumerator Delay(float delay, Action onComplete)
        {
            yield return new WaitForSeconds(delay);
            onComplete.SafeInvoke();
        }

        private void SetExperianceText(int current, int max)
        {
            // Clamps the shown numbers to the range from 0 to max: a current value of 160 with a
            // max of 150 shows 150/150.
            if (0 > current)
            {
                current = 0;
            }

            if (current > max)
            {
                current = max;
            }

            experiance.text = $"{current}/{max}";
        }

        private int GetMaxXpForLevel(int level)
        {
            XpLevelConfigModel config = SettingsProvider.Instance.XpLevelsConfig.GetLevel(level);

            var endXp = config.EndXp;

            if (level - 1 > 0)
            {
                // Example: cumulative ends of 100 and 250 give a span of 150 for level 2.
                endXp -= SettingsProvider.Instance.XpLevelsConfig.GetLevel(level - 1).EndXp;
            }

            return endXp;
        }

        private void SetShowState(bool state)
        {
            animator.SetBool(SHOW_STATE, state);
        }

        private void SetMainScreenState(bool state)
        {
            animator.SetBool(MAIN_SCREEN, state);
        }

        private void SetLevelUpState()
        {
            animator.SetTrigger(LEVEL_UP);
        }

        public void UpdateLevelUpText()
        {
            // Assigning the field back through the property refreshes the level text with the
            // level the animation has reached.
            CurrentLevel = currentLevel;
            SoundsPlayer.Instance.PlaySound(levelUpSound);
            LevelUp();
        }

        private void LevelUp()
        {
            var topPanel = ScreenController.Instance.GetTop();

            // If a level up panel is already on top, the new level is added to it instead of
            // opening a second panel.
            if (!(topPanel is LevelUpPanel))
            {
                var panel = ScreenController.Instance.Show<LevelUpPanel>(false);
                panel.Initialize(currentLevel);

                if (topPanel is TutorialPanel tutorialPanel)
                {
                    // Turns the tutorial panel's transparency off while the level up panel is
                    // shown and back on when it closes.
                    tutorialPanel.SetTransperency(false);
                    panel.AddCloseActions(() => tutorialPanel.SetTransperency(true));
                }
            }
            else
            {
                var levelUpPanel = topPanel as LevelUpPanel;
                levelUpPanel.AddLevelToShow(currentLevel);
            }
        }

        private void TopPanelChanged(BasePanel topPanel)
        {
            // A null top panel leaves the main screen state unchanged.
            if (topPanel != null)
            {
                var isMainScreen = topPanel is CityMapPanel;
                SetMainScreenState(isMainScreen || TutorialManager.IsXpTutorial);
            }
        }
    }
}
