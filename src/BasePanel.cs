using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen opened through ScreenController. It may be hidden while another panel covers it; Close
/// takes it off the stack, runs its close actions and destroys it.
/// </summary>
public abstract class BasePanel : Panel
{
    /// <summary>
    /// A popup opens over the top panel without hiding it.
    /// </summary>
    public bool isPopup;

    /// <summary>
    /// Show returns the open instance instead of opening a second one.
    /// </summary>
    public bool isUnique;

    /// <summary>
    /// The back button (Escape) does not close this panel.
    /// </summary>
    public bool blockInputClose;

    private readonly List<Action> closeActions = new List<Action>();

    private bool isClosed;

    public bool IsShown { get; private set; }

    protected virtual void Awake()
    {
        UIRoot.OnChangeOrientation += OnChangeOrientation;
    }

    protected virtual void OnDestroy()
    {
        UIRoot.OnChangeOrientation -= OnChangeOrientation;
    }

    public virtual void Show()
    {
        IsShown = true;
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        IsShown = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs once; the panel leaves the stack before its close actions run, so they may open
    /// other panels.
    /// </summary>
    public virtual void Close()
    {
        if (isClosed)
        {
            return;
        }
        isClosed = true;
        if (IsShown)
        {
            Hide();
        }
        ScreenController controller = ScreenController.Instance;
        if (controller != null)
        {
            controller.RemovePanel(this);
        }
        List<Action> actions = new List<Action>(closeActions);
        closeActions.Clear();
        foreach (Action action in actions)
        {
            action();
        }
        OnPanelClosed();
        Destroy(gameObject);
    }

    /// <summary>
    /// Back button (Escape) on the top panel.
    /// </summary>
    public virtual void CloseByInputButton()
    {
        if (!blockInputClose)
        {
            Close();
        }
    }

    /// <summary>
    /// Enter key on the top panel.
    /// </summary>
    public virtual void OnEnterDown()
    {
    }

    public virtual void OnLocalizationUpdated()
    {
    }

    public virtual void OnPanelClosed()
    {
    }

    protected virtual void OnChangeOrientation(Orientation _newOrientation)
    {
    }

    public void AddCloseActions(Action _action)
    {
        closeActions.Add(_action);
    }

    public void RemoveCloseAction(Action _action)
    {
        closeActions.Remove(_action);
    }

    public void RemoveCloseActions()
    {
        closeActions.Clear();
    }
}
