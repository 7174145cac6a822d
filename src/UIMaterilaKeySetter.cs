/// <summary>
/// MaterilaKeySetter of the reward cards.
/// </summary>
public class UIMaterilaKeySetter : MaterilaKeySetter
{
}
