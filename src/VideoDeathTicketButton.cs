/*
 * Button for restoring a dead character by watching a video. A click shows a rewarded video if one
 * is ready, otherwise a popup. The ad callbacks only raise flags, and Update handles them: success
 * reports true to the ticket callback, and failure shows an error popup.
 */
using UnityEngine;

using TMPro;


public class VideoDeathTicketButton : BaseTicketButton
{
    bool processCallback;
    bool processErrorCallback;

    protected override void Update()
    {
        base.Update();

        ProcessVideoCallbacks();
    }

    public override void OnTicketButtonClick()
    {
        base.OnTicketButtonClick();


        // Clears the results of an earlier attempt so that only this video's outcome is handled.
        processCallback = false;
        processErrorCallback = false;

        if (AdsManager.RewardedVideoReady)
        {
            AdsManager.ShowRewardedVideo(OnVideoError, OnVideoShowed);
        }
        else if (AdsManager.RewardedVideoReady)
        {
            AdsManager.ShowRewardedVideo(OnVideoError, OnVideoShowed);
        }
        else
        {
            MainController.ShowConfirmPopup(StringKey.NO_VIDEO_REWARD_TITLE, StringKey.NO_VIDEO_REWARD_DESCRIPTION);
        }
    }

    protected override void UpdateUI()
    {
        // Runs every frame from the base Update and on Init. Once the object is inactive Unity
        // stops calling Update, so only Init can show the button again.
        gameObject.SetActive(!characterModel.VideoReductionUsed);
    }

    void OnVideoShowed()
    {
        processCallback = true;
    }

    void OnVideoError(string _msg)
    {
        processErrorCallback = true;
    }

    void ProcessVideoCallbacks()
    {
        // must be processed on main thread
        // behaviour may vary on different platforms 
        // or unity versions
        if (processCallback)
        {
            processCallback = false;
            if (ticketTypeCallback != null)
            {
                ticketTypeCallback.Invoke(true);
            }
        }

        if (processErrorCallback)
        {
            processErrorCallback = false;
            MainController.ShowConfirmPopup(StringKey.VIDEO_ERROR_TITLE, StringKey.VIDEO_ERROR_DESCRIPTION);
        }
    }
}
