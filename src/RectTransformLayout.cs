using UnityEngine;

/// <summary>
/// Gives this RectTransform the anchors, position and size of the layout kept for each
/// orientation whenever the screen turns.
/// </summary>
public class RectTransformLayout : MonoBehaviour
{
    [SerializeField]
    private RectTransform landscapeLayout;

    [SerializeField]
    private RectTransform portraitLayout;

    protected virtual void Awake()
    {
        UIRoot.OnChangeOrientation += SetupRectTransformLayoutModel;
    }

    protected virtual void OnDestroy()
    {
        UIRoot.OnChangeOrientation -= SetupRectTransformLayoutModel;
    }

    protected virtual void SetupRectTransformLayoutModel(Orientation _newOrientation)
    {
        RectTransform layout = _newOrientation == Orientation.Portrait ? portraitLayout : landscapeLayout;
        RectTransform rectTransform = (RectTransform)transform;
        rectTransform.anchorMin = layout.anchorMin;
        rectTransform.anchorMax = layout.anchorMax;
        rectTransform.anchoredPosition = layout.anchoredPosition;
        rectTransform.sizeDelta = layout.sizeDelta;
    }
}
