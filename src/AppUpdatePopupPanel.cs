using UnityEngine;

/// <summary>
/// Сообщение о том что доступна новая версия игры
/// </summary>
public class AppUpdatePopupPanel : ConfirmPopupPanel
{
    public override void OnOk()
    {
        // Unlike a usual OK, this popup only plays the sound and sends the event; it does not
        // close itself.
        if (this.onOkClickPlaySound)
        {
            SoundsPlayer.Instance.OnButtonClick();
        }
        this.OnOkSendEvent();
    }
}
