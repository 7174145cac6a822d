/*
 * Shows count/maxCount as text and resizes a bar image to that fraction of this object's width.
 */
using UnityEngine;
using TMPro;
using Scripts.Extensions;

namespace Scripts.UI.Components
{
    [RequireComponent(typeof(RectTransform))]
    public class ProgressBar : MonoBehaviour
    {
        #region Properties

        [SerializeField] private TextMeshProUGUI labelText;
        [SerializeField] private RectTransform progressImage;

        private RectTransform rectTransform;
        #endregion

        #region Main events

        protected void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }
        #endregion

        #region Public API

        public void Initialize(int count, int maxCount)
        {
            var totalWidth = rectTransform.GetWidth();

            // The label caps count at maxCount, so 6 of 4 shows 4/4, and the clamp below likewise
            // keeps the bar at full width.
            labelText.text = $"{Mathf.Min(count, maxCount)}/{maxCount}";

            // Multiplying by 1f forces float division, so 3 of 4 gives 0.75.
            var progress = 1f * count / maxCount;
            progress = Mathf.Clamp(progress, 0f, 1f);

            progressImage.SetWidth(totalWidth * progress);
        }
        #endregion
    }
}
