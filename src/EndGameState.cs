/// <summary>
/// Outcome of a round. GameManager sets Victory or Lose; the other spellings, read by the end
/// screen and the job processors, name the same two values.
/// </summary>
public enum EndGameState
{
    Victory,
    Lose,
    Defeat = Lose,
    victory = Victory,
    defeat = Lose
}
