using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages a horizontal ScrollRect: each page is an equal step of its normalized position.
/// </summary>
public class HorizontalScrollSnap : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scrollRect;

    private int pages;

    public int currentScreenIndex { get; private set; }

    /// <summary>
    /// Raised with the page index after every page change.
    /// </summary>
    public event Action<int> OnChangePageCallback;

    public void Init(int _pages, int _startPage = 0)
    {
        pages = _pages;
        ShowScreenPage(_startPage);
    }

    public void NextScreen()
    {
        ShowScreenPage(currentScreenIndex + 1);
    }

    public void PreviousScreen()
    {
        ShowScreenPage(currentScreenIndex - 1);
    }

    /// <summary>
    /// Scrolls to _page, kept within the pages.
    /// </summary>
    public void ShowScreenPage(int _page)
    {
        currentScreenIndex = Mathf.Clamp(_page, 0, Mathf.Max(pages - 1, 0));
        scrollRect.horizontalNormalizedPosition = pages > 1 ? currentScreenIndex / (float)(pages - 1) : 0f;
        if (OnChangePageCallback != null)
        {
            OnChangePageCallback(currentScreenIndex);
        }
    }
}
