using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll list with one view per model, made from an element prefab and reused across calls. Views
/// follow the scroll direction with SpaceInPixels between them; with UsePageGrid each step along
/// the scroll holds a page of PageElements views laid across it.
/// </summary>
public abstract class ScrollRectExtention<TModel, TView> : MonoBehaviour where TView : MonoBehaviour, IScrollRectElementModel<TModel>
{
    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private TView elementPrefab;

    [SerializeField]
    private float spaceInPixels;

    [SerializeField]
    private bool usePageGrid;

    [SerializeField]
    private int pageElements = 1;

    private readonly List<TView> uiElementList = new List<TView>();

    private List<TModel> models = new List<TModel>();

    /// <summary>
    /// Every view made so far; the first ones show the models in order, the rest are hidden.
    /// </summary>
    public List<TView> UIElementList
    {
        get { return uiElementList; }
    }

    public ScrollRect ScrollRect
    {
        get { return scrollRect; }
    }

    public float SpaceInPixels
    {
        get { return spaceInPixels; }
        set { spaceInPixels = value; }
    }

    public bool UsePageGrid
    {
        get { return usePageGrid; }
        set { usePageGrid = value; }
    }

    public int PageElements
    {
        get { return pageElements; }
        set { pageElements = value; }
    }

    public void SetupListOfModels(List<TModel> _models)
    {
        models = _models;
        while (uiElementList.Count < models.Count)
        {
            uiElementList.Add(Instantiate(elementPrefab, scrollRect.content));
        }
        ForceRecalculateContentSize();
        InvalidateUI();
    }

    /// <summary>
    /// Puts every model into its view again, e.g. after the models changed.
    /// </summary>
    public void InvalidateUI()
    {
        for (int i = 0; i < uiElementList.Count; i++)
        {
            if (i < models.Count)
            {
                Vector2 position = GetElementPosition(i);
                uiElementList[i].InvalidateModel(models[i], position.x, position.y);
            }
            else
            {
                uiElementList[i].Hide();
            }
        }
    }

    /// <summary>
    /// Sizes the content along the scroll direction to hold all the models.
    /// </summary>
    public void ForceRecalculateContentSize()
    {
        if (uiElementList.Count == 0)
        {
            return;
        }
        int lines = usePageGrid ? Mathf.CeilToInt(models.Count / (float)pageElements) : models.Count;
        Vector2 step = GetStep();
        Vector2 size = scrollRect.content.sizeDelta;
        scrollRect.content.sizeDelta = scrollRect.horizontal ? new Vector2(lines * step.x, size.y) : new Vector2(size.x, lines * step.y);
    }

    private Vector2 GetElementPosition(int _index)
    {
        int line = usePageGrid ? _index / pageElements : _index;
        int place = usePageGrid ? _index % pageElements : 0;
        Vector2 step = GetStep();
        return scrollRect.horizontal ? new Vector2(line * step.x, -place * step.y) : new Vector2(place * step.x, -line * step.y);
    }

    private Vector2 GetStep()
    {
        return new Vector2(uiElementList[0].Width + spaceInPixels, uiElementList[0].Height + spaceInPixels);
    }
}
