/*
 * Declares the delegate types that game, UI and PlayFab code use to pass results and events. It
 * also declares two holder classes, each carrying the success and error handlers of one PlayFab
 * leaderboard request. The holders only store their handlers; the code that makes the request
 * decides which of the two to invoke.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;

namespace Callbacks
{
    /// <summary>
    /// LocalizationProvider.LoadFromLocalSettings takes this as an optional callback and runs it
    /// once the texts are read, whether or not the asset was found.
    /// </summary>
    public delegate void EmptyCallback();
    public delegate void BoolCallback(bool value);
    public delegate void FloatCallback(float value);
    public delegate void StringCallback(string value);
    public delegate void SelectedSlotIndex(int index);
    public delegate void ReduceCallback(bool videoReduce);
    public delegate void InventoryCharacterCardItemCallback(CharacterModel characterModel);
    public delegate void InventoryCharacterTicketCallback(CharacterModel characterModel, bool videoReduce);
    public delegate void CharacterCardModelCallback(CharacterCardItemModel model);
    public delegate void ShopItemModelCallback(ShopItemModel model);
    public delegate void ActorModelCallback(ActorModel model);
    public delegate void SquadBonusMatchModelCallback(SquadBonusMatchModel model);
    public delegate void ParcelOpenedModelCallback(ParcelOpenedModel model);
    public delegate void DeadCallback(DeadReason reason);
    public delegate void SnakeDeadCallback(BaseSnake snake, DeadReason reason);
    public delegate void DamageReceivedCallback(float percentValue, bool critical, float deltaValue, BaseActor attacker);
    public delegate void IAccounManagerCallback(IAccounManager accounManager);
    /// <summary>
    /// Handlers must accept a null error, because GameCenterConnectManager raises its failure
    /// events with null instead of a PlayFabError.
    /// </summary>
    public delegate void IAccounManagerErrorCallback(IAccounManager accounManager, PlayFabError error);
    public delegate void PlayFabErrorCallback(PlayFabError error);
    public delegate void AccountInfoCallback(GetAccountInfoResult result);
    public delegate void LoginResultCallbackCallback(LoginResult result);
    public delegate void ItemInstanceCallback(ItemInstance item);
    public delegate void UnlockContainerItemResultCallback(UnlockContainerItemResult result);

    /// <summary>
    /// Success and error handlers of one leaderboard request.
    /// </summary>
    public class GetLeaderboardResultCallback
    {
        /// <summary>
        /// Readonly and set only by the constructor, so a holder's pair of handlers never changes
        /// after it is made; the constructor does not check either handler for null.
        /// </summary>
        public readonly Action<GetLeaderboardResult> OnSuccess;
        public readonly PlayFabErrorCallback OnError;

        public GetLeaderboardResultCallback(Action<GetLeaderboardResult> _onSuccess, PlayFabErrorCallback _onError)
        {
            OnSuccess = _onSuccess;
            OnError = _onError;
        }
    }

    /// <summary>
    /// Success and error handlers of one leaderboard-around-player request.
    /// </summary>
    public class GetLeaderboardAroundPlayerResultCallback
    {
        /// <summary>
        /// Same rules as GetLeaderboardResultCallback: both handlers are fixed at construction and
        /// neither is checked for null.
        /// </summary>
        public readonly Action<GetLeaderboardAroundPlayerResult> OnSuccess;
        public readonly PlayFabErrorCallback OnError;

        public GetLeaderboardAroundPlayerResultCallback(Action<GetLeaderboardAroundPlayerResult> _onSuccess, PlayFabErrorCallback _onError)
        {
            OnSuccess = _onSuccess;
            OnError = _onError;
        }
    }
}
