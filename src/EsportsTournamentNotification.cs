/*
 * Shows the tournament button only while the player has pending esports tournaments, rechecking at
 * most once per tournamentRefreshRate seconds; refreshTime starts at MinValue, so the first Update
 * checks at once.
 */
using System;
using Scripts.Core.Types;
using UnityEngine;
using UnityEngine.UI;

public class EsportsTournamentNotification : MonoBehaviour
{
    public Button tournamentButton;
    public float tournamentRefreshRate = 1.0f;
    private DateTime refreshTime = DateTime.MinValue;

    private void Update()
    {
        if (DateTime.UtcNow > refreshTime)
        {
            tournamentButton.gameObject.SetActive(Singleton<PlayerData>.Instance.DataModel.ESports.GetNumberPendingTournaments() > 0);
            refreshTime = DateTime.UtcNow.AddSeconds(tournamentRefreshRate);
        }
    }

    /// <summary>
    /// Go to esports screen and show tournament details
    /// </summary>
    public void OnTournamentButtonPressed()
    {
        ScreenController.Instance.Show<ESportPanelNew>(true).Init(true);
    }
}
