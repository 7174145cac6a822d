/*
 * Shows one opened parcel reward: Init picks a branch by parcel type and shows either a character
 * or a currency reward. Character rewards hide the icon and show the actor view with the
 * character's name, job and rarity colour. Coin, gem and ticket rewards hide the actor view, set
 * the matching sprite and write the amount above the localized name in white. Parcel types without
 * a case leave the item unchanged.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Types;

public class GachaRewardItem : MonoBehaviour
{
    #region serData
    [SerializeField]
    private Sprite coinSprite;

    [SerializeField]
    private Sprite gemSprite;
    
    [SerializeField]
    private Sprite eSportSprite;

    [SerializeField]
    private TextMeshProUGUI rewardText;

    [SerializeField]
    private Image rewardImage;

    [SerializeField]
    private UIMaterilaKeySetter actorView;
    #endregion

    public void Init(ParcelOpenedModel parcelOpenedModel)
    {
        switch (parcelOpenedModel.Type)
        {
            case ParcelOpenedModelType.Characters:
                this.ShowCharacterReward(
                    parcelOpenedModel.CharacterId,
                    parcelOpenedModel.FirstOpenCharacter);
                break;

            case ParcelOpenedModelType.Coins:
                this.ShowCoinReward(parcelOpenedModel.Amount);
                break;

            case ParcelOpenedModelType.Gems:
                this.ShowGemReward(parcelOpenedModel.Amount);
                break;

            case ParcelOpenedModelType.Tickets:
                this.ShowTicketReward(parcelOpenedModel.Amount);
                break;
        }
    }

    public void ShowCharacterReward(string _id, bool _isNew)
    {
        // The character is looked up among the player's owned characters; if it isn't found, both
        // the icon and the actor view stay hidden and the text is left as it was.
        var item = Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById(_id);

        this.rewardImage.gameObject.SetActive(false);

        if (item != null)
        {
            this.actorView.gameObject.SetActive(true);
            this.actorView.SetNewTextures(item.SettingsActorModel);
            // For a new character a red NEW line comes first; the name, a line break and the job
            // name in white follow.
            var newLabel = _isNew ? "<color=red>" + LocalizationProvider.GetString(StringKey.NEW) + "</color>\n" : string.Empty;
            this.rewardText.text = string.Format(
                  "{0}{1}{2}<color=white>{3}</color>"
                  , newLabel
                  , item.SettingsActorModel.GetName()
                  , Environment.NewLine
                  , item.SettingsActorModel.GetJobName());

            // The rarity colour applies to the text outside the inline color tags, which is the
            // character name.
            this.rewardText.color = ResourcesManager.GetRarityColor(item.SettingsActorModel.Rarity);
        }
        else
        {
            this.actorView.gameObject.SetActive(false);
        }
    }

    public void ShowTicketReward(int count)
    {
        this.rewardImage.gameObject.SetActive(true);
        this.actorView.gameObject.SetActive(false);

        this.rewardImage.sprite = eSportSprite;
        this.SetRewardName(LocalizationProvider.GetString(StringKey.TICKET_6), count);

    }

    public void ShowCoinReward(int count)
    {
        this.rewardImage.gameObject.SetActive(true);
        this.actorView.gameObject.SetActive(false);

        this.rewardImage.sprite = coinSprite;
        this.SetRewardName(LocalizationProvider.GetString(StringKey.COIN_NAME), count);
    }

    public void ShowGemReward(int count)
    {
        this.rewardImage.gameObject.SetActive(true);
        this.actorView.gameObject.SetActive(false);

        this.rewardImage.sprite = gemSprite;
        this.SetRewardName(LocalizationProvider.GetString(StringKey.GEM_NAME), count);
    }

    private void SetRewardName(string name, int count)
    {
        if (this.rewardText != null)
        {
            // Amount first, name below: 250 coins reads as 250, a line break, then the coin name.
            this.rewardText.text = string.Format("{0}{1}{2}", count, Environment.NewLine, name);
            this.rewardText.color = Color.white;
        }

    }
}
