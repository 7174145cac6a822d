/*
 * Colors the required TextMeshProUGUI with NormalColor while IsInteractable is true and
 * DisabledColor otherwise. The text component is fetched on first use and then cached.
 */
using Scripts.Utils.Grayscale.Components.Abstract;
using TMPro;
using UnityEngine;

namespace Scripts.Utils.Grayscale.Components
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class GrayscaleText : BaseGrayscaleColorComponent
    {
        private TextMeshProUGUI text;

        public TextMeshProUGUI Text => text ?? (text = GetComponent<TextMeshProUGUI>());

        protected override void UpdateView()
        {
            Text.color = IsInteractable ? NormalColor : DisabledColor;
        }
    }
}
