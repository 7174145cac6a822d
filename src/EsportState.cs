/// <summary>
/// State of one esport tab, in the order a tournament passes through.
/// </summary>
public enum EsportState
{
    NotInited,
    SetupEsport,
    InProcess,
    ReadyToComplite
}
