/*
 * Serializable holder for a list of string ids, created empty so it is not null after
 * construction.
 */
using System.Collections.Generic;

[System.Serializable]
public class BattleActorsList
{
	public List<string> ids;

	public BattleActorsList()
	{
		ids = new List<string>();
	}
}
