/// <summary>
/// Holds the sort key, the sort direction and the selected class for ordering actors, starting as
/// ascending by name.
/// </summary>
public class ActorOrderBySettings
{
	public enum ActorOrderBy
	{
		Name,
		Level,
		Rarity,
		Class,
		Type
	}

	public ActorOrderBy OrderBy { get; set; }

	public bool Descending { get; set; }

	public string ClassSelected { get; set; }

	public ActorOrderBySettings()
	{
		OrderBy = ActorOrderBy.Name;
		Descending = false;
	}
}
