/*
 * Fills one round row on the result panel. Init reads that round's reward, optional XP reward and
 * score delta, sets the round label, and applies one of three looks that decide the delta text,
 * the icons and whether the main reward is shown as failed.
 */
using Scripts.Core.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI.Panels.EsportReward
{
    public class EsportRewardItem : MonoBehaviour
    {
        [SerializeField]
        private Image roundIcon;

        [SerializeField]
        private Image roundResultIcon;

        [SerializeField]
        private Image ribbonIcon;

        [SerializeField]
        private Sprite looseRoundSprite;

        [SerializeField]
        private Sprite roundNotStartedSprite;

        [SerializeField]
        private Sprite looseResultSprite;

        [SerializeField]
        private Sprite looseRibbonSprite;

        [SerializeField]
        private TextMeshProUGUI roundName;

        [SerializeField]
        private TextMeshProUGUI raitingDelta;

        [SerializeField]
        private EsportRewardBox rewardBox;

        DropTableModel award;
        DropTableModel xpAward;
        int deltaPoints;

        public void Init(ESportTournamentResult tournamentResult, int index, bool notStarted)
        {
            // Rewards and ScorePointsDelta are indexed without a bounds check, so the index must
            // be valid in both. XpRewards is checked, and xpAward stays unset when it is shorter.
            award = tournamentResult.Rewards[index];
            if(tournamentResult.XpRewards.Count > index) {
                xpAward = tournamentResult.XpRewards[index];
            }
            deltaPoints = tournamentResult.ScorePointsDelta[index];
            roundName.text = LocalizationProvider.GetString(StringKey.ESPORT_RESULT_ROUND, index + 1);
            // notStarted takes priority over the delta. Otherwise a positive delta counts as a
            // win, while zero or a negative value counts as a loss, so a delta of 0 shows the loss
            // look with "0".
            if (notStarted)
            {
                NotStartedCase();
            }
            else if(deltaPoints > 0)
            {
                WinCase();
            }
            else
            {
                LoseCase();
            }
        }

        void WinCase()
        {
            // Only wins get a "+" prefix; a loss prints the raw value, so -3 reads "-3".
            raitingDelta.text = string.Format("+{0}", deltaPoints);
            rewardBox.Create(award, false);
            rewardBox.Create(xpAward, false);
        }

        void LoseCase()
        {
            roundIcon.overrideSprite = looseRoundSprite;
            roundResultIcon.overrideSprite = looseResultSprite;
            ribbonIcon.overrideSprite = looseRibbonSprite;
            raitingDelta.text = string.Format("{0}", deltaPoints);
            // On a loss or an unstarted round the main reward is still shown, but as failed, so it
            // is blocked and never flies. The XP reward is always created as earned.
            rewardBox.Create(award, true);
            rewardBox.Create(xpAward, false);
        }

        void NotStartedCase()
        {
            roundIcon.overrideSprite = roundNotStartedSprite;
            roundResultIcon.gameObject.SetActive(false);
            ribbonIcon.gameObject.SetActive(false);
            raitingDelta.text = string.Empty;
            rewardBox.Create(award, true);
            rewardBox.Create(xpAward, false);
        }
    }
}
