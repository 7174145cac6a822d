using UnityEngine;

namespace Scripts.Extensions
{
    public static class RectTransformExtensions
    {
        public static float GetWidth(this RectTransform _rectTransform)
        {
            return _rectTransform.rect.width;
        }

        /// <summary>
        /// Sets the width through sizeDelta, which equals it when both horizontal anchors meet.
        /// </summary>
        public static void SetWidth(this RectTransform _rectTransform, float _width)
        {
            _rectTransform.sizeDelta = new Vector2(_width, _rectTransform.sizeDelta.y);
        }
    }
}
