/*
 * Pause menu panel. Continue resumes the game mode and closes the panel; the settings button opens
 * the settings menu.
 */
using UnityEngine;

public class PausePanel : BasePanel
{
    public void OnContionueButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        GameManager.Instance.GameMode.ContinueGame();
        this.Close();
    }

    public void OnSettingsButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        ScreenController.Instance.Show<SettingsMenuPanel>(false);
    }

    /// <summary>
    /// Closing by the input button goes through the continue path, so the game resumes whenever the
    /// panel closes this way.
    /// </summary>
    public override void CloseByInputButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        this.OnContionueButtonClick();
    }
}
