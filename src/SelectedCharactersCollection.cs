/*
 * Serializable record of the chosen characters and the last squad bonus ID. The constructor
 * guarantees a non-null list, and Clear resets both fields, setting the bonus ID to an empty
 * string rather than null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SelectedCharacter
{
    public string ID;
    public bool IsEmpty;
}

[Serializable]
public class SelectedCharactersCollection
{
    public string LastSelectedSquadBonusID;
    public List<SelectedCharacter> SelectedCharacters;

    public SelectedCharactersCollection()
    {
        SelectedCharacters = new List<SelectedCharacter>();
    }

    public void Clear()
    {
        SelectedCharacters.Clear();
        LastSelectedSquadBonusID = string.Empty;
    }
}
