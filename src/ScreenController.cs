using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stack of open panels under the screen root, bottom to top. Panels come from prefabs in
/// Resources/Panels named after their class. Escape and Enter go to the top panel.
/// </summary>
public class ScreenController : MonoBehaviour
{
    private const string PANELS_PATH = "Panels/";

    private static ScreenController instance;

    private readonly List<BasePanel> panels = new List<BasePanel>();

    /// <summary>
    /// Raised with the new top panel, or null when none is left.
    /// </summary>
    public event Action<BasePanel> TopPanelChanged;

    public static ScreenController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ScreenController>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Panels placed in the scene under the screen root count as open, below any shown since.
    /// </summary>
    private void Start()
    {
        List<BasePanel> scenePanels = new List<BasePanel>(GetComponentsInChildren<BasePanel>());
        scenePanels.RemoveAll(panels.Contains);
        panels.InsertRange(0, scenePanels);
    }

    private void Update()
    {
        BasePanel top = GetTop();
        if (top == null)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            top.CloseByInputButton();
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            top.OnEnterDown();
        }
    }

    /// <summary>
    /// Opens a T on top; a unique T already open is moved to the top instead. With _hidePrevious
    /// the panel below is hidden, unless the new one is a popup.
    /// </summary>
    public T Show<T>(bool _hidePrevious = false) where T : BasePanel
    {
        T panel = GetExistPanel<T>();
        if (panel == null || !panel.isUnique)
        {
            panel = Instantiate(Resources.Load<T>(PANELS_PATH + typeof(T).Name), transform);
        }
        panels.Remove(panel);
        BasePanel previous = GetTop();
        panels.Add(panel);
        panel.transform.SetAsLastSibling();
        if (_hidePrevious && !panel.isPopup && previous != null && previous.IsShown)
        {
            previous.Hide();
        }
        if (!panel.IsShown)
        {
            panel.Show();
        }
        if (TopPanelChanged != null)
        {
            TopPanelChanged(panel);
        }
        return panel;
    }

    /// <summary>
    /// The topmost open panel of exactly type T, hidden or not; null when none is open.
    /// </summary>
    public T GetExistPanel<T>() where T : BasePanel
    {
        return (T)panels.FindLast(_panel => _panel != null && _panel.GetType() == typeof(T));
    }

    public T GetPanel<T>() where T : BasePanel
    {
        return GetExistPanel<T>();
    }

    public bool HasPanel<T>() where T : BasePanel
    {
        return GetExistPanel<T>() != null;
    }

    public BasePanel GetTop()
    {
        return panels.FindLast(_panel => _panel != null);
    }

    /// <summary>
    /// Closes every panel above the bottom one (the root screen, such as the map).
    /// </summary>
    public void CloseAll()
    {
        List<BasePanel> toClose = panels.GetRange(1, Math.Max(panels.Count - 1, 0));
        for (int i = toClose.Count - 1; i >= 0; i--)
        {
            if (toClose[i] != null)
            {
                toClose[i].Close();
            }
        }
    }

    /// <summary>
    /// The rect of _rect in the screen root's local space.
    /// </summary>
    public Rect GetRectInCanvas(RectTransform _rect)
    {
        Vector3[] corners = new Vector3[4];
        _rect.GetWorldCorners(corners);
        Vector3 min = transform.InverseTransformPoint(corners[0]);
        Vector3 max = transform.InverseTransformPoint(corners[2]);
        return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
    }

    /// <summary>
    /// Called by BasePanel.Close. When the top panel goes, the new top is shown again.
    /// </summary>
    internal void RemovePanel(BasePanel _panel)
    {
        bool wasTop = GetTop() == _panel;
        if (!panels.Remove(_panel) || !wasTop)
        {
            return;
        }
        BasePanel top = GetTop();
        if (top != null && !top.IsShown)
        {
            top.Show();
        }
        if (TopPanelChanged != null)
        {
            TopPanelChanged(top);
        }
    }
}
