using UnityEngine;

/// <summary>
/// A view that a ScrollRectExtention places in its list and fills with one model.
/// </summary>
public interface IScrollRectElementModel<T>
{
    float Width { get; }

    float Height { get; }

    GameObject GameObject { get; }

    T GetModel { get; }

    /// <summary>
    /// Shows _newModel at the given local position in the list.
    /// </summary>
    void InvalidateModel(T _newModel, float _newXPosition, float _newYPosition);

    /// <summary>
    /// Takes the view out of sight while no model uses it.
    /// </summary>
    void Hide();
}
