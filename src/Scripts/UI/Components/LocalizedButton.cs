/*
 * Button wrapper that sets a localized label and, when clicked, plays a click sound and runs a
 * stored action. The click listener is attached while the component is enabled and removed on
 * disable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Scripts.Extensions;

namespace Scripts.UI.Components
{
    [RequireComponent(typeof(Button))]
    public class LocalizedButton : MonoBehaviour
    {
        #region Properties

        [SerializeField] protected TextMeshProUGUI LabelText;

        protected Button Button;

        protected Action OnClickAction;
        #endregion

        #region Main events

        /// <summary>
        /// Subclasses that override Awake must call base, or Button is still null when OnEnable
        /// adds the listener.
        /// </summary>
        protected virtual void Awake()
        {
            Button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            Button.onClick.AddListener(OnClick);
        }

        private void OnDisable()
        {
            Button.onClick.RemoveListener(OnClick);
        }

        #endregion

        #region Public API

        public void Initialize(StringKey key, Action onClick)
        {
            // The key is resolved to text here, and the string overload then passes that text
            // through GetString a second time.
            Initialize(LocalizationProvider.GetString(key), onClick);
        }

        public void Initialize(string labelText, Action onClick)
        {
            LabelText.text = LocalizationProvider.GetString(labelText);
            OnClickAction = onClick;
        }
        #endregion

        #region Protected and Private methods

        protected virtual void OnClick()
        {
            SoundsPlayer.Instance.OnButtonClick();
            
            OnClickAction.SafeInvoke();
        }
        #endregion

        public void SetInteractable(bool value)
        {
            Button.interactable = value;
        }
    }
}
