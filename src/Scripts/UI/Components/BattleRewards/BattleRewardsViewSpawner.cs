/*
 * A non-generic ViewSpawner of SubInventoryElementView, so it can be added as a Unity component.
 */
using Scripts.UI.Components;

namespace Scripts.UI.Components.BattleRewards
{
    public class BattleRewardsViewSpawner : ViewSpawner<SubInventoryElementView>
    {
    }
}
