// Stand-in for the PlayFab Unity SDK (the game's server): the shared base classes of requests and results.
namespace PlayFab.SharedModels
{
    public class PlayFabRequestCommon
    {
    }

    public class PlayFabResultCommon
    {
    }
}
