/*
 * A LocalizedButton with a second label; the sub label text is set exactly as given, without any
 * localization lookup.
 */
using UnityEngine;
using TMPro;
using System;

namespace Scripts.UI.Components
{
    public class LocalizedWithSubLabelButton: LocalizedButton
    {
        #region Properties

        [SerializeField] protected TextMeshProUGUI SubLabelText;
        #endregion

        #region Main events

        /// <summary>
        /// Only forwards to base.Awake, which fetches the Button.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }
        #endregion

        #region Public API
        /// <summary>
        /// Both overloads set the main label and the click action through the base class, then set
        /// the sub label.
        /// </summary>
        public void Initialize(StringKey key, string subLabel, Action onClick)
        {
            Initialize(key, onClick);
            SetSubLabel(subLabel);
        }

        public void Initialize(string labelText, string subLabel, Action onClick)
        {
            Initialize(labelText, onClick);
            SetSubLabel(subLabel);
        }

        public void SetSubLabel(string subLabel)
        {
            SubLabelText.text = subLabel;
        }
        #endregion
    }
}
