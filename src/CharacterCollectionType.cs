/// <summary>
/// Kind of character collection. Stored as int in the collection settings.
/// </summary>
public enum CharacterCollectionType
{
    Tubers,
    Squaddies
}
