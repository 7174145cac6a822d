/// <summary>
/// Map building that a level restriction can lock.
/// </summary>
public enum BuildingID
{
    Esport,
    Jobs
}
