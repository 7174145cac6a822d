/// <summary>
/// A social account that the PlayFab account can be linked with.
/// </summary>
public interface IAccounManager
{
    string Name { get; }

    void LoadProgressFromAccount();
}
