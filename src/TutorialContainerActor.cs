/// <summary>
/// The parcel the tutorial round drops (TutorialGameMode.containerTutorial); the main snake's head
/// picking it up moves the tutorial on.
/// </summary>
public class TutorialContainerActor : BaseFieldComponent
{
    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        if (!_head.Owner.IsMainSnake)
            return;

        TutorialGameMode mode = (TutorialGameMode)GameManager.Instance.GameMode;
        if (mode.containerCollected != null)
            mode.containerCollected();

        DestroyThis(DeadReason.Collected);
    }
}
