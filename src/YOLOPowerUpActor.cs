/// <summary>
/// Power-up that counts its use and a revival, then restores the owner's last destroyed actor.
/// </summary>
public class YOLOPowerUpActor : ImageLootFieldComponent
{
    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;
        GameManager.Instance.RoundStats.CharacterRevived++;
        _head.Owner.RestoreLastDestroyedActor();
    }
}
