using UnityEngine;

namespace Scripts.Utils.Grayscale.Components.Abstract
{
    /// <summary>
    /// Grayscale element drawn in one colour when interactable and another when not.
    /// </summary>
    public abstract class BaseGrayscaleColorComponent : BaseGrayscaleComponent
    {
        [SerializeField] protected Color NormalColor = Color.white;
        [SerializeField] protected Color DisabledColor = Color.gray;
    }
}
