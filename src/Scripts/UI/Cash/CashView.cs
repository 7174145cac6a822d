/*
 * Shows the player's coins, gems and ESport_1 ticket count, and opens the shop's goodies tab from
 * its plus button. On enable it paints the current wallet from the PlayerData singleton, then
 * follows the static WalletUpdateEvent until it is disabled.
 */
using UnityEngine;
using TMPro;

namespace Scripts.UI.Cash
{
    using PlayerData = global::PlayerData;
    public class CashView : MonoBehaviour
    {
        #region Properties

        #region Inspector properties

        [SerializeField] private TextMeshProUGUI coinsText;
        [SerializeField] private TextMeshProUGUI gemText;
        [SerializeField] private TextMeshProUGUI ticketsLeft;
        #endregion
        #endregion

        # region Main events

        private void OnEnable()
        {
            UpdateView(Scripts.Core.Types.Singleton<PlayerData>.Instance.DataModel.Cash, Scripts.Core.Types.Singleton<PlayerData>.Instance.DataModel.Tickets);

            // Removing before adding keeps a single subscription, even if OnEnable runs again
            // without a matching OnDisable.
            PlayerDataModel.WalletUpdateEvent -= UpdateView;
            PlayerDataModel.WalletUpdateEvent += UpdateView;
        }

        private void OnDisable()
        {
            PlayerDataModel.WalletUpdateEvent -= UpdateView;
        }

        private void UpdateView(global::Cash cash, PlayerTicketsKeeper ticketsKeeper)
        {
            if (cash != null)
            {
                if (coinsText != null)
                    coinsText.text = cash.Coins.ToString();

                if (gemText != null)
                    gemText.text = cash.Gems.ToString();
            }

            // Only the ESport_1 ticket count is shown, and any null text or null data is skipped
            // field by field.
            if (ticketsKeeper != null && ticketsLeft != null)
                ticketsLeft.text = ticketsKeeper.GetTicketsCount(TicketType.ESport_1).ToString();
        }

        #endregion

        #region Public API

        public void OnPlusElementClick()
        {
            ScreenController.Instance.Show<ShopPanel>(false).Init(ShopTabEnum.GoodiesTab);
        }
        #endregion
    }
}
