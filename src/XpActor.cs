/// <summary>
/// Loot that adds amount experience through GameManager when picked up.
/// </summary>
public class XpActor : ImageLootFieldComponent
{
    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.AddXp(amount);
    }
}
