/*
 * Serializable wrapper holding a single list of character models.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerCharactersKeeperPart
{
    public List<CharacterModel> CharactersPart;
}
