/*
 * Extends Unity's ScrollRect so that the content's size, position, scrollbar visibility and grid
 * alignment follow its grid children. Start gives the content a LayoutElement sized just under the
 * viewport and loads the saved scroll sensitivity. Refresh first moves the content far off. A
 * coroutine then waits frames for layout before it shows or hides the scrollbars, sets the grid
 * alignment and places the content. The drag callbacks keep a flag that is true while the user
 * drags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class PowerScrollRect : ScrollRect
{
    /// <summary>
    /// PlayerPrefs key for the saved sensitivity. When the key is missing, the shared default of
    /// 100 is used.
    /// </summary>
    public const string SENSETIVITY = "@#!sensitivity";

    RectTransform localRect;
    GridLayoutGroup grid;

    LayoutElement layout;

    public bool isDraggingScroll;

    bool _setGridAlignmentMiddleCenter = true;

    protected override void Awake()
    {
        base.Awake();
        // The cast needs the component to sit on a UI object that has a RectTransform.
        localRect = (RectTransform)this.transform;
        grid = content.GetComponent<GridLayoutGroup>();
    }

    protected override void Start()
    {
        base.Start();

        layout = content.GetComponent<LayoutElement>();
        if(layout == null)
        {
            layout = content.gameObject.AddComponent<LayoutElement>();
        }

        // The minimum size is 96% of the viewport, so a 400×300 viewport gives 384×288.
        layout.minWidth = localRect.rect.width * 0.96f;
        layout.minHeight = localRect.rect.height * 0.96f;

        scrollSensitivity = PlayerPrefs.GetFloat(SENSETIVITY, PublicVariables.DEFAULT_SCROLL_SENSITIVITY);
    }

    public void RepositionGridHorizontal()
    {
        // Pushes the content far past the viewport: cell width 100, 6 children and a viewport
        // width of 500 give x = 6500. A GridLayoutGroup must be on the content, because grid is
        // used here without a null check.
        content.localPosition = new Vector3(grid.cellSize.x * grid.transform.childCount * 10f + localRect.rect.width, 0, 0);
    }

    public void RepositionGridVertical()
    {
        content.localPosition = new Vector3(0, -(grid.cellSize.y * grid.transform.childCount * 10f + localRect.rect.height), 0);
    }

    public void Refresh(bool setGridAlignmentMiddleCenter = true)
    {
        _setGridAlignmentMiddleCenter = setGridAlignmentMiddleCenter;
        if (horizontal)
        {
            RepositionGridHorizontal();
        }
        if (vertical)
        {
            RepositionGridVertical();
        }
        StartCoroutine(IRefresh());
    }

    public void RefreshScrollbar()
    {
        StartCoroutine(IRefreshScrollbar());
    }

    IEnumerator IRefreshScrollbar()
    {
        yield return null;
        // Keeps x and y and sets z to 0.01, one frame after the call.
        content.localPosition = new Vector3(content.localPosition.x, content.localPosition.y, 0.01f);
    }

    IEnumerator IRefresh()
    {
        // Two frames pass so the layout system can resize the content before its rect is measured.
        yield return null;

        yield return null;
        if (horizontal)
        {
            // Content wider than the viewport shows the scrollbar and left-aligns the cells.
            // Otherwise the scrollbar hides and the cells center, unless Refresh was passed false.
            if (localRect.rect.width < content.rect.width)
            {
                if (horizontalScrollbar)
                {
                    horizontalScrollbar.gameObject.SetActive(true);
                }
                if (grid != null)
                {
                    grid.childAlignment = TextAnchor.MiddleLeft;
                }
            }
            else
            {
                if (horizontalScrollbar)
                {
                    horizontalScrollbar.gameObject.SetActive(false);
                }
                if (grid)
                {
                    if (_setGridAlignmentMiddleCenter)
                    {
                        grid.childAlignment = TextAnchor.MiddleCenter;
                    }
                    else
                    {
                        grid.childAlignment = TextAnchor.MiddleLeft;
                    }
                }
            }

            // For example, content 800 wide in a viewport 500 wide puts x at 400 + 750 = 1150.
            content.localPosition = new Vector3(content.rect.width / 2f + localRect.rect.width * 1.5f, 0, 0);
        }


        if (vertical)
        {
            if (verticalScrollbar)
            {
                verticalScrollbar.gameObject.SetActive(content.rect.height > localRect.rect.height);
            }

            // When both axes scroll, this assignment overwrites the horizontal x with 0.
            content.localPosition = new Vector3(0, -(content.rect.height / 2f + localRect.rect.height * 1.5f), 0);

        }
        yield return null;
        RefreshScrollbar();
    }

    public override void OnDrag(PointerEventData eventData)
    {
        isDraggingScroll = true;
        base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        isDraggingScroll = false;
        base.OnEndDrag(eventData);
    }
}
