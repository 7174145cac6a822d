/*
 * Chests tab. The open button shows a popup when the player has no parcels; otherwise it opens the
 * first parcel in a ParcelOpenPanel.
 */
using System;
using System.Linq;
using Scripts.Core.Types;

public class InventoryChestsTab : BaseTabPanel
{
    public override void Hide()
    {
        base.Hide();
    }

    public override void Show(BasePanel _owner)
    {
        base.Show(_owner);

    }

    public void OnOpenChestClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        if ((PlayerData.Instance.DataModel.Parcels.Count) == 0)
        {
            MainController.ShowConfirmPopup(StringKey.INVENTORY_NO_PARCELS_TO_OPEN_TITLE, StringKey.INVENTORY_NO_PARCELS_TO_OPEN_DESCRIPTION);
            return;
        }


        var parcel = PlayerData.Instance.DataModel.Parcels.GetFirst();

        // Closing the parcel panel shows the owning panel again.
        ScreenController.Instance.Show<ParcelOpenPanel>(false).Init(parcel, null, null).
                AddCloseActions(this.owner.Show);
    }
}
