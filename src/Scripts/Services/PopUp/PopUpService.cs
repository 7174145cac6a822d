/*
 * Lets a purchase go ahead only if the inventory holds enough cash. Otherwise it shows a popup
 * that offers to open the shop, and then it runs the optional fail callback.
 */
using Scripts.Extensions;
using UnityEngine.UI;

namespace Scripts.Services.PopUp
{
    public static class PopUpService
    {
        public static void CanUseCash(Cash cash, System.Action<Cash> successCallback, System.Action failCallback = null)
        {
            if (InventoryManager.HasCash(cash))
            {
                successCallback.SafeInvoke(cash);
            }
            else
            {
                // The popup is shown before the fail callback runs.
                ShowNotEnoughCash(cash);
                failCallback?.Invoke();
            }
        }
        
        public static void ShowNotEnoughCash(Cash cash)
        {
            ConfirmPopupPanel confirmPanel = MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_TITLE),
                LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_DESCRIPTION, cash),
                () =>
                {
                    // The confirm button opens the shop on the goodies tab, and the cancel button
                    // does nothing.
                    ScreenController.Instance.Show<ShopPanel>(false).Init(ShopTabEnum.GoodiesTab);
                },
                LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_TO_SHOP),
                () =>
                {
                    
                }, LocalizationProvider.GetString(StringKey.CANCEL));
            confirmPanel.SetupOnClickSoundState(false);
        }
    }
}
