/*
 * Characters tab of the inventory. Each Show rebuilds the scroll list from the player's characters
 * and wires every card's buttons to this tab. Sell and upgrade go through InventoryManager. When
 * they finish, the list is redrawn and the InventoryPanel is refreshed, which also shows its
 * current tab again.
 */
using System.Collections.Generic;
using Scripts.Core.Types;

using UnityEngine;

public class InventoryCharactersTab : BaseTabPanel
{
    [SerializeField]
    private InventoryPanel inventoryPanel;
    [SerializeField]
    private ScrollRectExtentionInventoryCharacterModel inventoryCharacterModelScroll;

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show(BasePanel _owner)
    {
        base.Show(_owner);

        List<CharacterModel> modelList = PlayerData.Instance.DataModel.Characters.Characters;
        inventoryCharacterModelScroll.SetupListOfModels(modelList);
        // Read after SetupListOfModels so the cards match the rebuilt list. Callbacks are bound
        // again on every Show.
        List<InventoryCharacterCardItem> uiElements = inventoryCharacterModelScroll.UIElementList;
        for (int i = 0; i < uiElements.Count; i++)
        {
            InventoryCharacterCardItem inventoryCharacterCardItemView = uiElements[i];
            inventoryCharacterCardItemView.InitElement(
                OnCharacterGetInfoClicked,
                OnCharacterSellClicked,
                OnCharacterUpgradeClicked,
                OnUseDeathTicket);
        }
    }

    private void OnCharacterSellClicked(CharacterModel _characterModel)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.InventorySystem, "OnSellButtonClick for character id=" + _characterModel.ID);

        InventoryManager.SellCharacterProcess(
            _characterModel,
            () =>
            {
                // Runs only when InventoryManager invokes the completion. InventoryPanel.UpdateUI
                // then re-shows the current tab, which may be this one and so rebuild the list
                // again.
                inventoryCharacterModelScroll.InvalidateUI();
                inventoryPanel.UpdateUI();
            });
    }

    private void OnCharacterUpgradeClicked(CharacterModel _characterModel)
    {
        Callbacks.EmptyCallback callback = () =>
        {
            inventoryCharacterModelScroll.InvalidateUI();
            inventoryPanel.UpdateUI();
        };

        InventoryManager.CharacterUpgadeFlow(_characterModel.ID, callback);
    }

    private void OnCharacterGetInfoClicked(CharacterModel _characterModel)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.InventorySystem, "OnClickGetInfoButton for character id=" + _characterModel.ID);

        ScreenController.Instance.Show<CharacterDetailInfoPanel>(true).Init(_characterModel);
    }

    /// <summary>
    /// The flag goes to RestoreDeathCharacter unchanged, and no UI refresh happens here.
    /// </summary>
    private void OnUseDeathTicket(CharacterModel _characterModel, bool videoReduce)
    {
        InventoryManager.RestoreDeathCharacter(_characterModel, videoReduce);
    }
}
