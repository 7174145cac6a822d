using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls its ScrollRect so that a target inside the content sits in the middle of the viewport.
/// </summary>
public class ScrollRectEnsureVisible : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scroll;

    public ScrollRect Scroll
    {
        get { return scroll; }
    }

    /// <summary>
    /// Centres on _target now, or after one frame (once layout has settled) unless _immediate.
    /// </summary>
    public void CenterOnTargerDelay(RectTransform _target, bool _immediate)
    {
        if (_immediate || !gameObject.activeInHierarchy)
        {
            CenterOnTarget(_target);
        }
        else
        {
            StartCoroutine(CenterNextFrame(_target));
        }
    }

    private IEnumerator CenterNextFrame(RectTransform _target)
    {
        yield return null;
        CenterOnTarget(_target);
    }

    private void CenterOnTarget(RectTransform _target)
    {
        Rect content = scroll.content.rect;
        Rect view = scroll.viewport.rect;
        Vector3 point = scroll.content.InverseTransformPoint(_target.position);
        scroll.normalizedPosition = new Vector2(
            Normalize(point.x - content.xMin - view.width / 2f, content.width - view.width),
            Normalize(point.y - content.yMin - view.height / 2f, content.height - view.height));
    }

    /// <summary>
    /// _offset as a 0..1 share of the scrollable _range; 0.5 when nothing scrolls.
    /// </summary>
    private static float Normalize(float _offset, float _range)
    {
        return _range > 0f ? Mathf.Clamp01(_offset / _range) : 0.5f;
    }
}
