// Stand-in for the PlayFab Unity SDK (the game's server): the error object and the error codes the stand-in answers with.
namespace PlayFab
{
    /// <summary>The codes the game checks and the stand-in answers with (numbers are the stand-in's own).</summary>
    public enum PlayFabErrorCode
    {
        Success = 0,
        Unknown = 1,
        InvalidParams = 1000,
        AccountNotFound,
        NotAuthenticated,
        ServiceUnavailable,
        AccountAlreadyLinked,
        LinkedAccountAlreadyClaimed,
        AccountNotLinked,
        InvalidGoogleToken,
        NameNotAvailable,
        ProfaneDisplayName,
        InsufficientFunds,
        InvalidVirtualCurrency,
        WrongVirtualCurrency,
        WrongPrice,
        StoreNotFound,
        ItemNotFound,
        ContainerNotOwned,
        NoRemainingUses,
    }

    public class PlayFabError
    {
        public string ApiEndpoint;
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public override string ToString()
        {
            return GenerateErrorReport();
        }

        public string GenerateErrorReport()
        {
            return ApiEndpoint == null ? ErrorMessage : ApiEndpoint + ": " + Error + ": " + ErrorMessage;
        }
    }
}
