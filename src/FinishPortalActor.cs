/// <summary>
/// The exit that appears once the goal is met; the main snake's head entering it wins the round.
/// </summary>
public class FinishPortalActor : BaseFieldComponent
{
    private bool entered;

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        if (entered || !_head.Owner.IsMainSnake)
            return;

        entered = true;
        GameManager.Instance.FinishGame(true);
    }
}
