/// <summary>
/// Why an actor, a snake or a field object left the round.
/// </summary>
public enum DeadReason
{
    OutOfHealth,
    CollisionActor,
    CollisionObstacle,
    OutOfField,
    Collected,
    OutOfTimeOnField,
    Cheat
}
