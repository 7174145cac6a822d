/*
 * Shows NormalSprite on the required Image while IsInteractable is true and DisabledSprite
 * otherwise. The Image is looked up on first use and then cached.
 */
using Scripts.Utils.Grayscale.Components.Abstract;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.Utils.Grayscale.Components
{
    [RequireComponent(typeof(Image))]
    public class GrayscaleSprite : BaseGrayscaleComponent
    {
        [SerializeField] protected Sprite NormalSprite;
        [SerializeField] protected Sprite DisabledSprite;

        private Image image;

        public Image Image => image ?? (image = GetComponent<Image>());

        protected override void UpdateView()
        {
            Image.sprite = IsInteractable ? NormalSprite : DisabledSprite;
        }
    }
}
