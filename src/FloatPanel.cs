using UnityEngine;

/// <summary>
/// Panel that floats next to a target on screen.
/// </summary>
public class FloatPanel : MonoBehaviour
{
    /// <summary>
    /// Moves to the centre of a rect given in the screen root's space (see
    /// ScreenController.GetRectInCanvas).
    /// </summary>
    public void AttachToScreenPoint(Rect _rectInCanvas)
    {
        transform.position = ScreenController.Instance.transform.TransformPoint(_rectInCanvas.center);
    }
}
