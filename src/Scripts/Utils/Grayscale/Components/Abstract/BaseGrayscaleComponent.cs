using UnityEngine;

namespace Scripts.Utils.Grayscale.Components.Abstract
{
    /// <summary>
    /// UI element with a normal and a greyed-out look; setting Interactable redraws it.
    /// </summary>
    public abstract class BaseGrayscaleComponent : MonoBehaviour
    {
        [SerializeField] private bool interactable = true;

        public bool IsInteractable => interactable;

        public bool Interactable
        {
            get { return interactable; }
            set
            {
                interactable = value;
                UpdateView();
            }
        }

        protected abstract void UpdateView();
    }
}
