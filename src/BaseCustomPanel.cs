using UnityEngine;

/// <summary>
/// Базовый класс всех панелей
/// Можно расширить логику любой панелей
/// </summary>
public class BaseCustomPanel : MonoBehaviour
{
    /// <summary>
    /// Закрыть панель 
    /// </summary>
    public virtual void Close()
    {
        // DestroyImmediate removes the object at once instead of at frame end, so nothing in this
        // frame can reach the panel after Close.
        DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// Закрыть все панели
    /// </summary>
    public virtual void CloseAll()
    {
        // Closes every panel through the screen controller, not just this one.
        ScreenController.Instance.CloseAll();
    }
}
