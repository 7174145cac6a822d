/*
 * Drives the account settings panel, which links a Google Play or Game Center identity to the
 * player's PlayFab account, unlinks it, or retries the PlayFab login when the user is not logged
 * in. Button clicks either open a confirmation popup, start a connect or unlink on the matching
 * connect manager, or start a login. Both managers raise the same six success and failure events.
 * OnEnable routes these into shared handlers, which re-enable the buttons, refresh the labels and
 * show a result popup. UpdateUI builds every label from the link state held by the shared
 * PlayerData account manager.
 */
using Scripts.Core.Types;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using PlayFab;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(FacebookConnectManager))]
public class AccountPanel : BasePanel
{
	[SerializeField]
	private Button googleButton;

	[SerializeField]
	private Button gameCenterButton;

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private Text googleText;

	[SerializeField]
	private Text gameCenterText;

	[SerializeField]
	private Text playerID;

	[SerializeField]
	private TextMeshProUGUI loginHintText;

	/// <summary>
	/// Both managers raise the same events, and each handler gets the raising manager as an
	/// argument, so its Name can fill the popup text.
	/// </summary>
	[SerializeField]
	private GoogleConnectManager googleConnectManager;

	[SerializeField]
	private GameCenterConnectManager gameCenterConnectManager;

	/// <summary>
	/// The click sound plays after the base panel has closed.
	/// </summary>
	public override void Close()
	{
		base.Close();
		SoundsPlayer.Instance.OnButtonClick();
	}

	/// <summary>
	/// Labels are rebuilt each time the panel opens, so they show the current link state before the
	/// player ID is filled in.
	/// </summary>
	public override void Show()
	{
		base.Show();
		this.UpdateUI();
		this.playerID.text = AccountManager.PlayFabId;
	}

	/// <summary>
	/// The same six handlers serve both managers. A handler tells the two sources apart only
	/// through its IAccounManager argument.
	/// </summary>
	private void OnEnable()
	{
		this.googleConnectManager.OnSuccessLinkToCallback += this.OnSuccessLinkToAccount;
		this.googleConnectManager.OnFailLinkToCallback += this.OnFailLinkToAccount;
		this.googleConnectManager.OnSuccessUnlinkFromCallback += this.OnSuccessUnlinkFromAccount;
		this.googleConnectManager.OnFailUnlinkFromCallback += this.OnFailUnlinkFromAccount;
		this.googleConnectManager.OnSuccessLoadAccounCallback += this.OnSuccessLoadAccount;
		this.googleConnectManager.OnFailLoadAccountCallback += this.OnFailLoadAccount;
		this.gameCenterConnectManager.OnSuccessLinkToCallback += this.OnSuccessLinkToAccount;
		this.gameCenterConnectManager.OnFailLinkToCallback += this.OnFailLinkToAccount;
		this.gameCenterConnectManager.OnSuccessUnlinkFromCallback += this.OnSuccessUnlinkFromAccount;
		this.gameCenterConnectManager.OnFailUnlinkFromCallback += this.OnFailUnlinkFromAccount;
		this.gameCenterConnectManager.OnSuccessLoadAccounCallback += this.OnSuccessLoadAccount;
		this.gameCenterConnectManager.OnFailLoadAccountCallback += this.OnFailLoadAccount;
	}

	/// <summary>
	/// These lines must remove exactly what OnEnable added. Otherwise a disabled panel would keep
	/// reacting to manager events, and each re-enable would stack another copy of every handler.
	/// </summary>
	private void OnDisable()
	{
		this.googleConnectManager.OnSuccessLinkToCallback -= this.OnSuccessLinkToAccount;
		this.googleConnectManager.OnFailLinkToCallback -= this.OnFailLinkToAccount;
		this.googleConnectManager.OnSuccessUnlinkFromCallback -= this.OnSuccessUnlinkFromAccount;
		this.googleConnectManager.OnFailUnlinkFromCallback -= this.OnFailUnlinkFromAccount;
		this.googleConnectManager.OnSuccessLoadAccounCallback -= this.OnSuccessLoadAccount;
		this.googleConnectManager.OnFailLoadAccountCallback -= this.OnFailLoadAccount;
		this.gameCenterConnectManager.OnSuccessLinkToCallback -= this.OnSuccessLinkToAccount;
		this.gameCenterConnectManager.OnFailLinkToCallback -= this.OnFailLinkToAccount;
		this.gameCenterConnectManager.OnSuccessUnlinkFromCallback -= this.OnSuccessUnlinkFromAccount;
		this.gameCenterConnectManager.OnFailUnlinkFromCallback -= this.OnFailUnlinkFromAccount;
		this.gameCenterConnectManager.OnSuccessLoadAccounCallback -= this.OnSuccessLoadAccount;
		this.gameCenterConnectManager.OnFailLoadAccountCallback -= this.OnFailLoadAccount;
	}

	/// <summary>
	/// Only the Google and close buttons are toggled. The Game Center button is hidden by UpdateUI
	/// in any case.
	/// </summary>
	private void SetInteractebleState(bool _newInteractebleState)
	{
		this.googleButton.interactable = _newInteractebleState;
		this.closeButton.interactable = _newInteractebleState;
	}

	/// <summary>
	/// With a login and a linked account, the click asks to unlink. With a login and no link, it
	/// starts linking. Without a login, it retries the PlayFab login, and a further click is then
	/// needed to link.
	/// </summary>
	public void OnGoogleConnectButtonClick()
	{
		SoundsPlayer.Instance.OnButtonClick();
		if (AccountManager.UserLogedIn)
		{
			bool linkedWithGoogle = Singleton<PlayerData>.Instance.AccountManager.AccountLinkedWithGoogle();
			if (linkedWithGoogle)
			{
				// The confirm button runs OnUnlinkGoogleAccountClick. The cancel button is given
				// no callback.
				ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_unlink account"), string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_UNLINK_WARNING), googleConnectManager.Name), this.OnUnlinkGoogleAccountClick, LocalizationProvider.GetString(StringKey.ACCOUNT_UNLINK), null, LocalizationProvider.GetString(StringKey.CANCEL));
				confirmPopupPanel.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_warning"));
				confirmPopupPanel.SetConfirmButtonSprite(ResourcesManager.GetSprite("buttons_vi"));
				confirmPopupPanel.SetCancelButtonSprite(ResourcesManager.GetSprite("buttons_gr"));
			}
			else
			{
				// The buttons stay disabled until one of the link handlers re-enables them.
				SetInteractebleState(false);
				googleConnectManager.StartConnect();
				// The analytics event is posted as soon as connecting starts, before the outcome
				// is known. Its callbacks only log.
				PlayfabWrapper.PostCustomEvent("social_linked", new Dictionary<string, object> { { "AccountType", "GooglePlay" }, { "Operation", "Link" } }, delegate {
					Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
				    }, delegate (PlayFabError error) {
					    Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
				    });
			}
		}
		else
		{
			TrySyncWithPlayfabServerCallback();
		}
	}

	/// <summary>
	/// This is reached only from the confirm popup. The buttons stay locked until
	/// OnSuccessUnlinkFromAccount or OnFailUnlinkFromAccount runs.
	/// </summary>
	private void OnUnlinkGoogleAccountClick()
	{
		SoundsPlayer.Instance.OnButtonClick();
		SetInteractebleState(false);
		googleConnectManager.Unlink();
		PlayfabWrapper.PostCustomEvent("social_linked", new Dictionary<string, object> { { "AccountType", "GooglePlay" }, { "Operation", "Unlink" } }, delegate {
			Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
		}, delegate (PlayFabError error) {
			Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
		});
    }

	/// <summary>
	/// This mirrors OnGoogleConnectButtonClick but uses the Game Center manager and link check.
	/// </summary>
	public void OnGameCenterConnectButtonClick()
	{
		SoundsPlayer.Instance.OnButtonClick();
		if (AccountManager.UserLogedIn)
		{
			bool linkedWithGameCenter = Singleton<PlayerData>.Instance.AccountManager.AccountLinkedWithGameCenter();
			if (linkedWithGameCenter)
			{
				ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_unlink account"), string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_UNLINK_WARNING), gameCenterConnectManager.Name), this.OnUnlinkGamecenterAccountClick, LocalizationProvider.GetString(StringKey.ACCOUNT_UNLINK), null, LocalizationProvider.GetString(StringKey.CANCEL));
				confirmPopupPanel.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_warning"));
				confirmPopupPanel.SetConfirmButtonSprite(ResourcesManager.GetSprite("buttons_vi"));
				confirmPopupPanel.SetCancelButtonSprite(ResourcesManager.GetSprite("buttons_gr"));
			}
			else
			{
				SetInteractebleState(false);
				gameCenterConnectManager.StartConnect();
				PlayfabWrapper.PostCustomEvent("social_linked", new Dictionary<string, object> { { "AccountType", "GameCenter" }, { "Operation", "Link" } }, delegate {
					Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
				    }, delegate (PlayFabError error) {
					    Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
				    });
			}
		}
		else
		{
			TrySyncWithPlayfabServerCallback();
		}
	}

	private void OnUnlinkGamecenterAccountClick()
	{
		SoundsPlayer.Instance.OnButtonClick();
		SetInteractebleState(false);
		gameCenterConnectManager.Unlink();
		PlayfabWrapper.PostCustomEvent("social_linked", new Dictionary<string, object> { { "AccountType", "GameCenter" }, { "Operation", "Unlink" } }, delegate {
			Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
		}, delegate (PlayFabError error) {
			Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
		});
	}

	/// <summary>
	/// The account info is fetched again before UpdateUI runs, so the labels change only when that
	/// fetch returns. The success popup appears right away.
	/// </summary>
	private void OnSuccessLinkToAccount(IAccounManager accounManager)
    {
        SetInteractebleState(true);
        Singleton<PlayerData>.Instance.GetAccountInfo(delegate { UpdateUI(); }, null);
        ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"), String.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_SUCCESS_LINKED), accounManager.Name));
        confirmPopupPanel.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_ok"));
    }

    private void OnFailLinkToAccount(IAccounManager accounManager, PlayFabError _error)
    {
        SetInteractebleState(true);
        // A null error, or any other code, falls through to the generic "can't load" popup.
        if (_error != null && _error.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed)
        {
            // The identity already belongs to another PlayFab account. Confirming calls
            // LoadProgressFromAccount on the same manager, and its result arrives through
            // OnSuccessLoadAccount or OnFailLoadAccount. The format string takes the name and a
            // line break.
            ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"), String.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_LINKED_ON_OTHER_DEVICE), accounManager.Name, Environment.NewLine), () => { 
                SetInteractebleState(true); 
                accounManager.LoadProgressFromAccount(); }, 
                LocalizationProvider.GetString(StringKey.ACCOUNT_SYNC));
            confirmPopupPanel.AddDescriptionIcon("icon_desc_warning");
        }
        else
        {
            ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"), String.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_CANT_LOAD), accounManager.Name));
            confirmPopupPanel.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_no connection"));
        }
    }

    /// <summary>
    /// Unlike the link and unlink handlers, this one refreshes the labels from the account data
    /// already held, without fetching the account info again.
    /// </summary>
    private void OnSuccessLoadAccount(IAccounManager accounManager)
    {
        SetInteractebleState(true);
        UpdateUI();
        ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"), String.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_SUCCESS_LOADED), accounManager.Name));
        confirmPopupPanel.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_ok"));
    }

    private void OnFailLoadAccount(IAccounManager _accounManager)
    {
        SetInteractebleState(true);
        UpdateUI();
        ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"), string.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_LOADED), _accounManager.Name));
        confirmPopupPanel.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_fail"));
    }

    /// <summary>
    /// As after linking, the labels are refreshed only once the new account info arrives.
    /// </summary>
    private void OnSuccessUnlinkFromAccount(IAccounManager _accounManager)
    {
        SetInteractebleState(true);
        Singleton<PlayerData>.Instance.GetAccountInfo(delegate { UpdateUI(); }, null);
        ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_unlink account"), String.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_SUCCESS_UNLINKED), _accounManager.Name));
        confirmPopupPanel.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_ok"));
    }

    private void OnFailUnlinkFromAccount(IAccounManager accounManager, PlayFabError _error)
    {
        SetInteractebleState(true);
        ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_unlink account"), String.Format(LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_UNLINK), accounManager.Name));
        confirmPopupPanel.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_ok"));
    }

    /// <summary>
    /// The buttons are disabled first. Both login callbacks re-enable them, show a result popup and
    /// refresh the labels. The failure popup's sync button does nothing beyond closing.
    /// </summary>
    private void TrySyncWithPlayfabServerCallback()
	{
		SetInteractebleState(false);
		if (!AccountManager.UserLogedIn)
		{
			Singleton<PlayerData>.Instance.LoginToPlayfab(delegate
			{
				SetInteractebleState(true);
				ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"), LocalizationProvider.GetString(StringKey.ACCOUNT_SUCCESS_SYNC_SERVER));
				confirmPopupPanel.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_ok"));
				UpdateUI();
			}, delegate
			{
				SetInteractebleState(true);
				ConfirmPopupPanel confirmPopupPanel = MainController.ShowConfirmPopup(ResourcesManager.GetSprite("title_account_sync"), LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_SYNC_SERVER), delegate { }, LocalizationProvider.GetString(StringKey.ACCOUNT_SYNC));
				confirmPopupPanel.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_no connection"));
				UpdateUI();
			});
		}
	}

	/// <summary>
	/// Each call rebuilds every label from the PlayerData account manager. A linked Google account
	/// shows its email. Otherwise the localized LOGIN_TO pattern is filled with the service name.
	/// </summary>
	private void UpdateUI()
	{
		googleButton.gameObject.SetActive(true);
		bool linkedWithGoogle = Singleton<PlayerData>.Instance.AccountManager.AccountLinkedWithGoogle();
		if (linkedWithGoogle)
		{
			googleText.text = Singleton<PlayerData>.Instance.AccountManager.GetLinkedGoogleEmail();
		}
		else
		{
			googleText.text = string.Format(LocalizationProvider.GetString(StringKey.LOGIN_TO), LocalizationProvider.GetString(StringKey.GOOGLE));
		}
		// The Game Center button is always hidden here, though its label is still kept up to date.
		gameCenterButton.gameObject.SetActive(false);
		bool linkedWithGameCenter = Singleton<PlayerData>.Instance.AccountManager.AccountLinkedWithGameCenter();
		if (linkedWithGameCenter)
		{
			// Only the first 7 characters of the ID are shown, and Substring requires the ID to be
			// at least that long. For example, an ID of "G:1234567890" would show as "G:12345".
			string shortGameCenterId = Singleton<PlayerData>.Instance.AccountManager.GetLinkedGameCenterId().Substring(0, 7);
			gameCenterText.text = string.Format(LocalizationProvider.GetString(StringKey.LOGIN_TO), shortGameCenterId);
		}
		else
		{
			gameCenterText.text = string.Format(LocalizationProvider.GetString(StringKey.LOGIN_TO), LocalizationProvider.GetString(StringKey.GAME_CENTER));
		}
		SetupHintCaption();
	}

	/// <summary>
	/// The hint depends only on the Google link state.
	/// </summary>
	private void SetupHintCaption()
	{
		if (Singleton<PlayerData>.Instance.AccountManager.AccountLinkedWithGoogle())
		{
			loginHintText.text = LocalizationProvider.GetString(StringKey.SETTINGS_ACOOUNT_LOGGED_HINT_LABEL_ANDROID);
		}
		else
		{
			loginHintText.text = LocalizationProvider.GetString(StringKey.SETTINGS_ACOOUNT_HINT_LABEL_ANDROID);
		}
	}
}
