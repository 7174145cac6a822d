/*
 * Items tab that only passes Show and Hide on to BaseTabPanel.
 */
using Scripts.Core.Types;


public class InventoryItemsTab : BaseTabPanel
{
    public override void Hide()
    {
        base.Hide();
    }

    public override void Show(BasePanel _owner)
    {
        base.Show(_owner);
    }

}
