/*
 * Popup that confirms an actor upgrade. Init fills the description with the actor's name, Level +
 * 2 and the rarity color text, shows the actor's textures and required duplicates, formats the
 * price and sets the OK action. The layout depends on whether a cancel action is set. Without one,
 * OK is centred and the close button is shown; with one, the close button hides and OK returns to
 * its stored X. OK and Enter close the popup, optionally play a click sound, then run the OK
 * action.
 */
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeActorPopup : BasePanel
{
	public const string BUTTON_OK = "buttons_gr";
	public const string BUTTON_CANCEL = "buttons_vi";
	[SerializeField]
	private TextMeshProUGUI titleField;
	[SerializeField]
	private MaterilaKeySetter actorView;
	[SerializeField]
	private TextMeshProUGUI duplicatesCount;
	[SerializeField]
	private TextMeshProUGUI descriptionField;
	[SerializeField]
	private TextMeshProUGUI priceText;
	[SerializeField]
	private TextMeshProUGUI okButtonTitle;
	[SerializeField]
	protected GameObject buttonOk;
    [SerializeField]
	protected GameObject pricePanel;
	[SerializeField]
	protected GameObject buttonClose;
	private Callbacks.EmptyCallback onOkAction;
	protected Callbacks.EmptyCallback onCancelAction;
	private float okDefaultXPosition;
	protected bool onOkClickPlaySound = true;
	public GameObject ButtonClose
	{
		get
		{
			return this.buttonClose;
		}
	}
	public GameObject ButtonOK
	{
		get
		{
			return this.buttonOk;
		}
	}
	protected override void Awake()
	{
		base.Awake();
		// Stores the OK button's local X, which RefreshPanel restores in two-button mode.
		this.okDefaultXPosition = this.buttonOk.transform.localPosition.x;
		this.RefreshPanel();
		base.isPopup = true;
		base.isUnique = true;
	}
	public UpgradeActorPopup Init(Callbacks.EmptyCallback onConfirm, CharacterModel characterModel, Cash upgradePrice = null)
	{
		// The shown level is the model's Level plus 2, so a Level 3 actor reads 5.
		this.descriptionField.text = string.Format(LocalizationProvider.GetString(StringKey.INVENTORY_UPGRADE_DESC), characterModel.SettingsActorModel.GetName(), characterModel.Level + 2, ResourcesManager.GetRarityColorText(characterModel.SettingsActorModel.Rarity));
		this.actorView.SetNewTextures(characterModel.SettingsActorModel);
		this.duplicatesCount.text = string.Format("x{0}", characterModel.SettingsActorModel.DuplicatesAmountRequired);
		// A null price argument falls back to the actor's own upgrade price.
		this.SetupUpgradePrice(upgradePrice ?? characterModel.SettingsActorModel.UpgradePrice);
		return this.AddOkAction(onConfirm, LocalizationProvider.GetString(StringKey.UPGRADE_BUTTON));
	}
	public override void CloseByInputButton()
	{
		// Input-button closing is ignored while a cancel action is set, so that path cannot
		// dismiss the popup.
		if (this.onCancelAction == null)
		{
			base.CloseByInputButton();
		}
	}
	public UpgradeActorPopup AddOkAction(Callbacks.EmptyCallback _action, string _title)
	{
		this.okButtonTitle.text = _title;
		this.onOkAction = _action;
		this.RefreshPanel();
		return this;
	}
	public void SetupOnClickSoundState(bool state)
	{
		this.onOkClickPlaySound = state;
	}
	public void OnClose()
	{
		SoundsPlayer.Instance.OnButtonClick();
		this.Close();
	}
	public virtual void OnOk()
	{
		// The popup closes before the sound plays and the OK action runs.
		this.Close();
		if (this.onOkClickPlaySound)
		{
			SoundsPlayer.Instance.OnButtonClick();
		}
		if (this.onOkAction != null)
		{
			this.onOkAction();
		}
	}
	public virtual void OnCancel()
	{
		this.Close();
		SoundsPlayer.Instance.OnButtonClick();
		if (this.onCancelAction != null)
		{
			this.onCancelAction();
		}
	}
	private void SetupUpgradePrice(Cash price)
	{
		// Free prices hide the price panel and leave priceText untouched.
		if (price.IsFree())
		{
			this.pricePanel.SetActive(false);
		}
		else
		{
			string text;
			// Gems only gives "<sprite=1> 5", and coins only uses sprite 2 the same way. Any other
			// mix lists gems first, e.g. "<sprite=1> 5, <sprite=2> 300".
			if (price.gems > 0 && price.coins == 0)
			{
				text = string.Format("{1} {0}", price.gems, "<sprite=1>");
			}
			else if (price.coins > 0 && price.gems == 0)
			{
				text = string.Format("{1} {0}", price.coins, "<sprite=2>");
			}
			else
			{
				text = string.Format("{1} {0}, {3} {2}", new object[]
				{
					price.gems,
					"<sprite=1>",
					price.coins,
					"<sprite=2>"
				});
			}
			this.priceText.text = text;
		}
	}
	protected virtual void RefreshPanel()
	{
		// With no cancel action, OK is centred at x = 0 and the close button is shown.
		if (this.onCancelAction == null)
		{
			this.buttonOk.transform.localPosition = new Vector3(0f, this.buttonOk.transform.localPosition.y, this.buttonOk.transform.localPosition.z);
			this.buttonClose.SetActive(true);
		}
		else
		{
			this.buttonClose.SetActive(false);
			this.buttonOk.transform.localPosition = new Vector3(this.okDefaultXPosition, this.buttonOk.transform.localPosition.y, this.buttonOk.transform.localPosition.z);
		}
	}
	public override void OnEnterDown()
	{
		base.OnEnterDown();
		// Enter acts as the OK button.
		this.OnOk();
	}
	public void SetConfirmButtonSprite(Sprite _buttonSprite)
	{
		// A null sprite keeps the button's current sprite.
		if (_buttonSprite != null)
		{
			this.buttonOk.GetComponent<Image>().sprite = _buttonSprite;
		}
	}
}
