/// <summary>
/// Look of the tutorial overlay; each value is a trigger of the panel's animator.
/// </summary>
public enum TutorialState
{
    StateA,
    StateB,
    StateC
}
