using Scripts.Utils.Grayscale;
using UnityEngine;

namespace Scripts.Extensions
{
    public static class UIGameObjectExtensions
    {
        /// <summary>
        /// Sets buttons and grayscale components on the object and all its children.
        /// </summary>
        public static void SetEnableUI(this GameObject _gameObject, bool _value)
        {
            GrayscaleUtils.SetEnableUI(_gameObject, _value);
        }
    }
}
