/*
 * Shows the player's characters as pageable cards, lets the user sort or filter them through two
 * dropdowns, and hands the picked character back through a callback. InitSelector or
 * PrepareTutorial stores the callback and the candidate list, fills both dropdowns and calls
 * UpdateItems. UpdateItems sorts the characters with ActorsSelectionSorter, wraps each in a card
 * model and feeds the scroll view and the page snapper. Dropdown changes update the shared
 * ActorOrderBySettings and rebuild the list, and static fields keep the last sort mode and the
 * category text for each mode, so a later panel instance starts from them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Scripts.Core.Types;
using UnityEngine;
using UnityEngine.UI;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// Панель выбора персонажей.
/// </summary>
public class ActorSelectPanel : BasePanel
{
    /// <summary>
    /// Set by InitSelector or PrepareTutorial; OnModelSelected invokes it with the chosen
    /// character, or with null when the card model is null.
    /// </summary>
    private Callbacks.InventoryCharacterCardItemCallback selectedModelCallback;
    /// <summary>
    /// Cards per scroll page; the page count is the item count divided by this and rounded up.
    /// </summary>
    private const int ITEM_PER_PAGE = 4;

    #region Public properties.

    [SerializeField]
    private ScrollRectExtentionActorModel scrollRectExtentionActorModel;

    [SerializeField]
    protected HorizontalScrollSnap horizontalScrollSnap;

    [SerializeField]
    private GridLayoutGroup paginatorObject;

    [SerializeField]
    private Dropdown orderByDropdown;

    [SerializeField]
    private Dropdown categoryDropdown;

    #endregion

    #region Private and protected properties.

    /// <summary>
    /// Rebuilt by UpdateItems; index 0 holds a null placeholder ahead of the real cards.
    /// </summary>
    private List<CharacterCardItemModel> itemsList;
    /// <summary>
    /// Characters whose cards are highlighted, also handed to the sorter; the tutorial path leaves
    /// it empty.
    /// </summary>
    private HashSet<CharacterModel> squadCharacterMatchWithGoodSquadBonus;

    #endregion

    #region MonoBehaviour.

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        // Read before the base call and the scroll rebuild so the snapper can be re-initialised on
        // the same page instead of page 0.
        int currentPage = this.horizontalScrollSnap.currentScreenIndex;

        base.OnChangeOrientation(_newOrientatio);
        SetupScrollRect(_newOrientatio);

        if (this.itemsList != null)
        {
            // For example, 9 items (placeholder included) give CeilToInt(9 / 4f) = 3 pages.
            var elementsAmount = Mathf.CeilToInt(itemsList.Count / (float)ITEM_PER_PAGE);
            this.horizontalScrollSnap.Init(elementsAmount, currentPage);
        }

        if (paginatorObject != null)
        {
            // The grid column count switches between the two serialized values by orientation.
            paginatorObject.constraintCount = _newOrientatio == Orientation.Landscape ? this.landscapePagesPerRow : this.portraitPagesPerRow;
        }
    }

    private void SetupScrollRect(Orientation _orientation)
    {
        // Landscape uses 20-pixel spacing without the page grid, and portrait uses 40 pixels with
        // it; UpdateItems also calls this before loading the models.
        if (_orientation == Orientation.Landscape)
        {
            this.scrollRectExtentionActorModel.SpaceInPixels = 20;
            this.scrollRectExtentionActorModel.UsePageGrid = false;
        }
        else
        {
            this.scrollRectExtentionActorModel.SpaceInPixels = 40;
            this.scrollRectExtentionActorModel.UsePageGrid = true;
        }
    }

    #endregion

    #region Public interfaces.

    /// <summary>
    /// Возвращает выбранный персонаж по идентификатору.
    /// </summary>
    public SelectCharacterCardItem GetCorrectCharacter(int index)
    {
        // The index goes straight to the view list indexer, so it must lie within UIElementList.
        return this.scrollRectExtentionActorModel.UIElementList[index];
    }

    #endregion

    public override void Close()
    {
        base.Close();

        SoundsPlayer.Instance.OnButtonClick();
    }

    #region Fields

    /// <summary>
    /// Prefix of the localization key for each sort option; SetupOrderByDropdown appends the
    /// upper-cased enum name, so Level reads ACTOR_ORDER_BY_LEVEL.
    /// </summary>
    private readonly string OrderByStringPrefix = "ACTOR_ORDER_BY_";

    [SerializeField]
    private int landscapePagesPerRow = 56;

    [SerializeField]
    private int portraitPagesPerRow = 28;

    /// <summary>
    /// Last sort mode picked in any instance; InitSelector restores it, PrepareTutorial does not.
    /// </summary>
    static int orderDefault;
    /// <summary>
    /// One remembered category text per sort mode, indexed by the enum's integer value; an empty
    /// string means nothing has been chosen for that mode yet.
    /// </summary>
    static readonly List<string> categoryDefault;

    private ActorOrderBySettings orderBySettings = new ActorOrderBySettings();

    private List<CharacterModel> availableCharaters;

    #endregion

    /// <summary>
    /// Adds one empty slot per ActorOrderBy name, so indexing by (int)OrderBy works only while the
    /// enum values run from 0 to count-1.
    /// </summary>
    static ActorSelectPanel()
    {
        categoryDefault = new List<string>();
        foreach (var name in System.Enum.GetNames(typeof(ActorOrderBySettings.ActorOrderBy)))
        {
            categoryDefault.Add(string.Empty);
        }
    }

    /// <summary>
    /// In the tutorial every passed character is offered, none is highlighted, and sorting is set
    /// to Rarity with the first category option.
    /// </summary>
    public void PrepareTutorial(ActorRarity rarity, Callbacks.InventoryCharacterCardItemCallback _selectedModelCallback, List<CharacterModel> _playerCharacters)
    {
        this.selectedModelCallback = _selectedModelCallback;
        this.availableCharaters = _playerCharacters;
        this.squadCharacterMatchWithGoodSquadBonus = new HashSet<CharacterModel>();

        this.SetupControlElements();
        // Assigning Dropdown.value after the listeners are attached raises onValueChanged when the
        // value changes, which runs OnOrderBySelected.
        this.orderByDropdown.value = (int)ActorOrderBySettings.ActorOrderBy.Rarity; // Rarity.
        this.categoryDropdown.value = 0;

        this.UpdateItems();
    }

    public void InitSelector(Callbacks.InventoryCharacterCardItemCallback _selectedModelCallback, List<CharacterModel> _playerCharacters, List<CharacterModel> _selectedCharacters, bool showExclude = true)
    {
        this.selectedModelCallback = _selectedModelCallback;
        // Characters that would improve the squad bonus match for the current selection; their
        // cards are highlighted and the sorter receives them.
        this.squadCharacterMatchWithGoodSquadBonus = new HashSet<CharacterModel>(
            Singleton<SettingsProvider>.Instance.SquadsBonus.GetCharactersThatIncreaseSquadBonusMatching(_playerCharacters, _selectedCharacters));
        // Candidates are the player's characters minus those already selected, matched by ID
        // rather than by reference.
        this.availableCharaters = _playerCharacters
            .Where(x => !_selectedCharacters.Exists(y => y.ID == x.ID))
            .ToList();

        this.SetupControlElements();
        // Restores the sort mode last chosen in any panel instance.
        this.orderByDropdown.value = orderDefault;

        // showExclude decides whether characters busy in other battles are marked on their cards.
        this.UpdateItems(showExclude);
    }

    private void SetupControlElements()
    {
        this.SetupOrderByDropdown();
        this.SetupCategoryDropdown();
        this.orderByDropdown.onValueChanged.AddListener(OnOrderBySelected);
        this.categoryDropdown.onValueChanged.AddListener(OnCategorySelected);
    }

    private void SetupOrderByDropdown()
    {
        this.orderByDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        foreach (var name in System.Enum.GetNames(typeof(ActorOrderBySettings.ActorOrderBy)))
        {
            // Options follow the enum's declaration order, so an option index equals the enum
            // value that OnOrderBySelected casts it back to.
            options.Add(new Dropdown.OptionData(LocalizationProvider.GetString(string.Format("{0}{1}", OrderByStringPrefix, name.ToUpper()))));
        }
        this.orderByDropdown.AddOptions(options);
    }
    private void SetupCategoryDropdown()
    {
        this.categoryDropdown.ClearOptions();

        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        // Class mode lists each distinct category name among the candidates and preselects the
        // first; Type offers influencer and non-influencer; the other modes offer ascending then
        // descending, so index 1 means descending.
        if (this.orderBySettings.OrderBy == ActorOrderBySettings.ActorOrderBy.Class)
        {
            options = this.availableCharaters.Select(x => x.SettingsActorModel.GetCategoryName()).Distinct().Select(x => new Dropdown.OptionData(x)).ToList();
            if (options.Count > 0)
            {
                // With no candidates ClassSelected keeps its previous value.
                this.orderBySettings.ClassSelected = options[0].text;
            }
        }
        else if (this.orderBySettings.OrderBy == ActorOrderBySettings.ActorOrderBy.Type)
        {
            options.Add(new Dropdown.OptionData(LocalizationProvider.GetString(StringKey.ACTOR_FILTER_INFLUENCER)));
            options.Add(new Dropdown.OptionData(LocalizationProvider.GetString(StringKey.ACTOR_FILTER_NONINFLUENCER)));
        }
        else
        {
            options.Add(new Dropdown.OptionData(LocalizationProvider.GetString(StringKey.ACTOR_FILTER_ASCENDING)));
            options.Add(new Dropdown.OptionData(LocalizationProvider.GetString(StringKey.ACTOR_FILTER_DESCENDING)));
        }

        this.categoryDropdown.AddOptions(options);
        // Runs even when the option list is empty; OnCategorySelected then only rebuilds the
        // items.
        SelectDefaultCategoryValue();
    }

    private void SelectDefaultCategoryValue()
    {
        var orderByIndex = (int)this.orderBySettings.OrderBy;
        // First visit to this sort mode: Rarity and Level start descending at index 1, and the
        // other modes start at the first option.
        if (string.IsNullOrEmpty(categoryDefault[orderByIndex]))
        {
            // no default is selected. select the descending.
            if (this.orderBySettings.OrderBy == ActorOrderBySettings.ActorOrderBy.Rarity ||
            this.orderBySettings.OrderBy == ActorOrderBySettings.ActorOrderBy.Level)
            {
                this.categoryDropdown.value = 1;
                // Called directly because setting value raises onValueChanged only when the index
                // actually changes.
                OnCategorySelected(1);
            }
            else
            {
                this.categoryDropdown.value = 0;
                OnCategorySelected(0);
            }

            return;
        }

        // restore the default.
        int indexInDefault = this.categoryDropdown.options.FindIndex(x => x.text == categoryDefault[orderByIndex]);
        // there is default.
        if (indexInDefault >= 0)
        {
            // The stored text is among the current options, for example a class name still held by
            // a candidate.
            this.categoryDropdown.value = indexInDefault;
            OnCategorySelected(indexInDefault);
        }
        else
        {
            // or select the first in case there is no default.
            this.categoryDropdown.value = 0;
            // The stored text is gone, for example a class with no remaining candidate, so the
            // first option is used.
            OnCategorySelected(0);
        }
    }

    // Здесь и в других местах по коду есть флаг показа элементов сквадов.
    // Флаг запрещает участие в бою каждого персонажа, который на текущий момент участвует в другом бою.
    private void UpdateItems(bool showExclude = true)
    {
        // The placeholder entry lets the view scroll left of the first card; 7 characters
        // therefore make 8 items and CeilToInt(8 / 4f) = 2 pages.
        this.itemsList = new List<CharacterCardItemModel> { null };

        this.AddActorsListToElementList(this.itemsList, this.availableCharaters, showExclude);

        this.SetupScrollRect(UIRoot.Instance.CurrentOrientation);
        this.scrollRectExtentionActorModel.SetupListOfModels(this.itemsList);

        // Инициализируем вьюшки
        List<SelectCharacterCardItem> elements = scrollRectExtentionActorModel.UIElementList;

        // Every view gets the same two handlers and no model here.
        for (int i = 0; i < elements.Count; i++)
        {
            var element = elements[i];

            // NULL это фиктивный элемент, он нужен для того, чтобы слева можно было скроллить, и к нему обращения не происходит.
            element.InitElement(null, this.OnUseDeathTicket, this.OnModelSelected);
        }

        // Отображаем 
        var elementsAmount = Mathf.CeilToInt(this.itemsList.Count / (float)ITEM_PER_PAGE);
        // New content starts on the first page.
        this.horizontalScrollSnap.Init(elementsAmount, 0);
    }

    private void OnUseDeathTicket(CharacterModel _character, bool videoReduce)
    {
        SoundsPlayer.Instance.OnButtonClick();
        // videoReduce is forwarded unchanged to the inventory restore call.
        InventoryManager.RestoreDeathCharacter(_character, videoReduce);
    }

    private void AddActorsListToElementList(List<CharacterCardItemModel> itemsList, List<CharacterModel> _characterList, bool showExclude)
    {
        List<string> blockedCharacters = new List<string>();

        if (showExclude)
        {
            // IDs of characters already selected elsewhere; when showExclude is false the list
            // stays empty and no card is blocked.
            blockedCharacters = Singleton<PlayerData>.Instance.DataModel.ESports.GetSelectedCharacters(false, string.Empty);
        }

        // The sorter's result is kept in the parameter only, so availableCharaters is never
        // reordered here.
        _characterList = ActorsSelectionSorter.SortList(_characterList, squadCharacterMatchWithGoodSquadBonus, this.orderBySettings);

        for (var i = 0; i < _characterList.Count; i++)
        {
            var character = _characterList[i];
            var id = character.ID;

            var cardItem = new CharacterCardItemModel();
            if (blockedCharacters.Contains(id))
            {
                // При участии в сквадах блокируем всех персонажей, участвующих одновременно в других боях.
                cardItem.isSelectInOtherBattle = true;
            }
            cardItem.characterModel = character;
            cardItem.isHighlighted = squadCharacterMatchWithGoodSquadBonus.Contains(character);

            itemsList.Add(cardItem);
        }
    }
    private void OnModelSelected(CharacterCardItemModel _selectedModel)
    {
        // The panel closes before the callback runs.
        Close();

        if (selectedModelCallback != null)
        {
            CharacterModel model = null;
            if (_selectedModel != null)
                model = _selectedModel.characterModel;

            this.selectedModelCallback(model);
        }
    }

    public void OnPrevElementClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        this.horizontalScrollSnap.PreviousScreen();
    }

    public void OnNextElementClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        this.horizontalScrollSnap.NextScreen();
    }

    private void OnOrderBySelected(int i)
    {
        this.orderBySettings.OrderBy = (ActorOrderBySettings.ActorOrderBy)i;
        // Items are rebuilt with the old category state first; the category list is then rebuilt
        // for the new mode, and its default selection rebuilds the items again.
        this.UpdateItems();

        orderDefault = i;
        this.SetupCategoryDropdown();
    }

    private void OnCategorySelected(int i)
    {
        // Options are empty in Class mode when there are no candidates; the items are rebuilt and
        // nothing is remembered.
        if (this.categoryDropdown.options.Count == 0)
        {
            this.UpdateItems();
            return;
        }

        if (this.orderBySettings.OrderBy == ActorOrderBySettings.ActorOrderBy.Class)
        {
            this.orderBySettings.ClassSelected = this.categoryDropdown.options[i].text;
        }
        else
        {
            // Any option after the first sets Descending; in Type mode index 1 (non-influencer)
            // also sets it, and the sorter then puts non-influencers first.
            this.orderBySettings.Descending = i > 0;
        }
        // Stored as text rather than an index so it can be matched again after the option list is
        // rebuilt.
        categoryDefault[(int)this.orderBySettings.OrderBy] = this.categoryDropdown.options[i].text;

        this.UpdateItems();
    }
}

/// <summary>
/// Orders the candidates by the chosen mode; a mode not handled here returns the input list
/// unchanged.
/// </summary>
public static class ActorsSelectionSorter
{
    public static List<CharacterModel> SortList(List<CharacterModel> items, HashSet<CharacterModel> priorityCharacters, ActorOrderBySettings options)
    {
        if (options.OrderBy == ActorOrderBySettings.ActorOrderBy.Name)
        {
            if (options.Descending)
                items = items.OrderByDescending(x => x.SettingsActorModel.GetName()).ToList();
            else
                items = items.OrderBy(x => x.SettingsActorModel.GetName()).ToList();
        }
        else if (options.OrderBy == ActorOrderBySettings.ActorOrderBy.Level)
        {
            // Equal levels, and equal rarities below, stay ordered by name ascending in both
            // directions.
            if (options.Descending)
                items = items.OrderByDescending(x => x.Level).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
            else
                items = items.OrderBy(x => x.Level).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
        }
        else if (options.OrderBy == ActorOrderBySettings.ActorOrderBy.Rarity)
        {
            if (options.Descending)
                items = items.OrderByDescending(x => x.SettingsActorModel.Rarity).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
            else
                items = items.OrderBy(x => x.SettingsActorModel.Rarity).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
        }
        else if (options.OrderBy == ActorOrderBySettings.ActorOrderBy.Class)
        {
            // Class mode ignores Descending: the selected category gets key 0 and comes first, the
            // rest follow, and each group is ordered by name.
            items = items.OrderBy(x => x.SettingsActorModel.GetCategoryName() == options.ClassSelected ? 0 : 1).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
        }
        else if (options.OrderBy == ActorOrderBySettings.ActorOrderBy.Type)
        {
            // XOR with Descending: an influencer gets key 0 when ascending and key 1 when
            // descending, and a non-influencer the reverse, so option 0 puts influencers first.
            items = items.OrderBy(x => x.SettingsActorModel.Tags.Contains("Influencer") ^ options.Descending ? 0 : 1).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
        }
        return items;
    }
}
