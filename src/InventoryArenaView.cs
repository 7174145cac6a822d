/*
 * Arena page for one character collection inside a scroll list. A view is cloned onto each spawn
 * point once. After that, InvalidateModel positions the page, fills those views from the
 * collection and hides the spare ones. Clicking a character selects it and opens a
 * SelectCharacterPanel beside it; the panel's buttons route back through this class to the
 * callbacks given in InitCallbacks. Clicking the same character again asks for info instead. The
 * current selection and its open panel are the shared state that ResetCurrentCharacterView clears.
 */
using Scripts.Core.Types;
using System.Collections.Generic;
using UnityEngine;

public class InventoryArenaView : MonoBehaviour, IScrollRectElementModel<CharacterCollectionModel>
{
    /// <summary>
    /// Page sizes for both orientations. Width and Height pick a pair based on the orientation at
    /// the moment they are read.
    /// </summary>
    private const float ELEMENT_HORIZONTAL_WIDTH = 960f;
    private const float ELEMENT_HORIZONTAL_HEIGTH = 540f;
    private const float ELEMENT_VERTICAL_WIDTH = 540f;
    private const float ELEMENT_VERTICAL_HEIGTH = 960f;

    [SerializeField] private RectTransform rootRectTransform;
    [SerializeField] private List<RectTransform> spawnPointsList;
    [SerializeField] private ArenaCharacterView arenaCharacterView;


    private List<ArenaCharacterView> arenaCharacterListView;
    /// <summary>
    /// Maps collection entries to their views. SetupCollection rebuilds it each time, and selection
    /// looks it up with a character's ID.
    /// </summary>
    private Dictionary<string, ArenaCharacterView> arenaCharacterDictView;

    /// <summary>
    /// Multiplier that pushes a hidden page far off screen.
    /// </summary>
    const float HideOffset = 3000f;

    private RectTransform cachedRectTransform;
    private CharacterCollectionModel model;
    private CharacterModel currentSelectedCharacterModel;
    private SelectCharacterPanel currentSelectCharacterPanel;
    private Callbacks.InventoryCharacterCardItemCallback onGetInfoCallBack;
    private Callbacks.InventoryCharacterCardItemCallback onSellCallBack;
    private Callbacks.InventoryCharacterCardItemCallback onUpgradeCallBack;
    private Callbacks.InventoryCharacterTicketCallback onUseDeathTicketCallBack;
    private Vector3 cachedPosition = new Vector3(0, 0);


    /// <summary>
    /// Valid only after InvalidateModel has built the views and there is at least one spawn point;
    /// otherwise the index fails.
    /// </summary>
    public ArenaCharacterView firstCharacter
    {
        get
        {
            return arenaCharacterListView[0];
        }
    }

    private void Awake()
    {
        cachedRectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Moves the page far off screen instead of deactivating it. In horizontal orientation x
    /// becomes -960 × 3000 = -2,880,000. InvalidateModel moves it back.
    /// </summary>
    public void Hide()
    {
        cachedPosition.x = -Width * HideOffset;
        cachedPosition.y = -Height * HideOffset;
        cachedRectTransform.localPosition = cachedPosition;
    }

    public void BackgroundClick()
    {
        ResetCurrentCharacterView();
    }

    /// <summary>
    /// Must run before any selection: it creates the views on first use and then fills the
    /// dictionary that selection looks up. Scale is reset to one on every call.
    /// </summary>
    public void InvalidateModel(CharacterCollectionModel _newModel, float _newXPosition, float _newYPosition)
    {
        model = _newModel;
        cachedPosition.x = _newXPosition;
        cachedPosition.y = _newYPosition;
        cachedRectTransform.localPosition = cachedPosition;
        cachedRectTransform.localScale = Vector3.one;

        gameObject.SetActive(true);

        CreatePlaformCharacterList();
        SetupCollection();
    }

    public void InitCallbacks(
        Callbacks.InventoryCharacterCardItemCallback _onGetInfoCallBack,
        Callbacks.InventoryCharacterCardItemCallback _onSellCallBack,
        Callbacks.InventoryCharacterCardItemCallback _onUpgradeCallBack,
        Callbacks.InventoryCharacterTicketCallback _onUseDeathTicketCallBack)
    {
        onGetInfoCallBack = _onGetInfoCallBack;
        onSellCallBack = _onSellCallBack;
        onUpgradeCallBack = _onUpgradeCallBack;
        onUseDeathTicketCallBack = _onUseDeathTicketCallBack;
    }

    private void CreatePlaformCharacterList()
    {
        // Views are created only once per instance. Later calls reuse them for the new model.
        if (arenaCharacterListView == null)
        {
            arenaCharacterListView = new List<ArenaCharacterView>();
            arenaCharacterDictView = new Dictionary<string, ArenaCharacterView>();

            for (var i = 0; i < spawnPointsList.Count; i++)
            {
                ArenaSelectedPlatform platformArena = spawnPointsList[i].GetComponent<ArenaSelectedPlatform>();
                GameObject instance = Instantiate(arenaCharacterView.gameObject, spawnPointsList[i]);
                RectTransform characterRectTransform = instance.GetComponent<RectTransform>();
                // Each spawn point is moved to the front of its siblings in turn, so after the
                // loop their sibling order is the reverse of the list.
                spawnPointsList[i].SetAsFirstSibling();
                ArenaCharacterView characterView = instance.GetComponent<ArenaCharacterView>();
                // Every view reports clicks through OnSelectCharacterClicked.
                characterView.Setup(platformArena, OnSelectCharacterClicked);


                platformArena.SetupCharacterRectTransform(characterRectTransform);
                arenaCharacterListView.Add(characterView);
            }
        }
    }

    private void OnSelectCharacterClicked(CharacterModel _selectedCharacterModel)
    {
        // A first click on a character clears the old selection and highlights this one. A click
        // on the character that is already selected goes to the info callback instead.
        if (_selectedCharacterModel != currentSelectedCharacterModel)
        {
            ResetCurrentCharacterView();
            SetCurrentCharacterViewSelectedState(_selectedCharacterModel, true);

            // The selection is kept even when the character has no view in the dictionary. In that
            // case no panel opens.
            currentSelectedCharacterModel = _selectedCharacterModel;
            if (arenaCharacterDictView.ContainsKey(_selectedCharacterModel.ID))
            {
                // The panel is anchored to the clicked character's popup rect, and its buttons
                // feed the forwarding methods below.
                currentSelectCharacterPanel = ScreenController.Instance.Show<SelectCharacterPanel>(false);
                currentSelectCharacterPanel.Init(_selectedCharacterModel,
                    arenaCharacterDictView[_selectedCharacterModel.ID].PopupRectTransform,
                    OnCharacterGetInfoClicked,
                    OnCharacterSellClicked,
                    OnCharacterUpgradeClicked,
                    OnUseDeathTicket);
            }
        }
        else
        {
            if (onGetInfoCallBack != null)
            {
                onGetInfoCallBack(_selectedCharacterModel);
            }
        }
    }

    public void ResetCurrentCharacterView()
    {
        // Does nothing when nothing is selected. The open panel is closed only as part of clearing
        // a selection.
        if (currentSelectedCharacterModel != null)
        {
            SetCurrentCharacterViewSelectedState(currentSelectedCharacterModel, false);
            currentSelectedCharacterModel = null;

            if (currentSelectCharacterPanel != null)
            {
                currentSelectCharacterPanel.Close();
                currentSelectCharacterPanel = null;
            }
        }
    }

    private void SetCurrentCharacterViewSelectedState(CharacterModel _selectedCharacterModel, bool _state)
    {
        // Characters without a view in the dictionary are ignored.
        if (_selectedCharacterModel != null && arenaCharacterDictView.ContainsKey(_selectedCharacterModel.ID))
        {
            arenaCharacterDictView[_selectedCharacterModel.ID].SetSelected(_state);
        }
    }

    private void SetupCollection()
    {
        // Views are paired with entries by index. With 5 spawn points and 3 entries, views 0–2 are
        // filled and views 3–4 hidden. Entries beyond the number of spawn points get no view.
        int arenaCharacterCount = model.CharacterList.Count;
        arenaCharacterDictView.Clear();

        for (var i = 0; i < arenaCharacterListView.Count; i++)
        {
            if (i < arenaCharacterCount)
            {
                arenaCharacterListView[i].Init(model.CharacterList[i]);

                // If an entry appears twice, the dictionary keeps the first view it was paired
                // with.
                if (!arenaCharacterDictView.ContainsKey(model.CharacterList[i]))
                {
                    arenaCharacterDictView.Add(model.CharacterList[i], arenaCharacterListView[i]);
                }
            }
            else
            {
                arenaCharacterListView[i].Hide();
            }
        }
    }

    public float Height
    {
        get
        {
            return UIRoot.Instance.CurrentOrientation == Orientation.Horizontal ? ELEMENT_HORIZONTAL_HEIGTH : ELEMENT_VERTICAL_HEIGTH;
        }
    }

    public float Width
    {
        get
        {
            return UIRoot.Instance.CurrentOrientation == Orientation.Horizontal ? ELEMENT_HORIZONTAL_WIDTH : ELEMENT_VERTICAL_WIDTH;
        }
    }

    public GameObject GameObject
    {
        get
        {
            return gameObject;
        }
    }

    public CharacterCollectionModel GetModel
    {
        get
        {
            return model;
        }
    }

    private void OnCharacterSellClicked(CharacterModel _characterModel)
    {
        if (onSellCallBack != null)
        {
            onSellCallBack(_characterModel);
        }
    }

    private void OnCharacterUpgradeClicked(CharacterModel _characterModel)
    {
        if (onUpgradeCallBack != null)
        {
            onUpgradeCallBack(_characterModel);
        }
    }

    private void OnCharacterGetInfoClicked(CharacterModel _characterModel)
    {
        if (onGetInfoCallBack != null)
        {
            onGetInfoCallBack(_characterModel);
        }
    }

    /// <summary>
    /// Passes the flag on unchanged. Each forwarder does nothing if InitCallbacks was never given
    /// that callback.
    /// </summary>
    private void OnUseDeathTicket(CharacterModel _characterModel, bool videoReduce)
    {
        if (onUseDeathTicketCallBack != null)
        {
            onUseDeathTicketCallBack(_characterModel, videoReduce);
        }
    }
}
