using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages a vertical ScrollRect whose pages the list code counts.
/// </summary>
public class VerticalScrollSnap : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scrollRect;

    /// <summary>
    /// Starts a list of _pages pages on its first (top) page.
    /// </summary>
    public void Init(int _pages)
    {
        scrollRect.verticalNormalizedPosition = 1f;
    }
}
