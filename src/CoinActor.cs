/// <summary>
/// On pickup, adds amount coins through GameManager and broadcasts a CoinCollectedEvent with the
/// amount AddCoins reports.
/// </summary>
public class CoinActor : ImageLootFieldComponent
{
    protected override void OnPickUpBy(BaseActor _head)
    {
        var addedCoins = GameManager.Instance.AddCoins(amount);
        EventsSystem.ProccessEvent(new CoinCollectedEvent(addedCoins));
    }
}
