namespace Scripts.Services.InternetReachability
{
    /// <summary>
    /// How the internet check is made.
    /// </summary>
    public enum InspectorType
    {
        Ping,
        WebRequest
    }
}
