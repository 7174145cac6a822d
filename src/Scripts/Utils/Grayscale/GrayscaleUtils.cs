/*
 * Recursively sets the interactable state on a UI object and its whole child hierarchy. Each
 * object's Button gets its interactable flag, and its BaseGrayscaleComponent gets Interactable, so
 * input and visuals change together.
 */
using Scripts.Utils.Grayscale.Components.Abstract;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.Utils.Grayscale
{
    public static class GrayscaleUtils
    {
        public static void SetEnableUI(GameObject cObject, bool value)
        { 
            // A null object ends that branch without doing anything.
            if (cObject != null)
            {
                Button button = cObject.GetComponent<Button>();
                BaseGrayscaleComponent grayscaleComponent = cObject.GetComponent<BaseGrayscaleComponent>();
                if (button != null)
                {
                    button.interactable = value;
                }

                if (grayscaleComponent != null)
                {
                    grayscaleComponent.Interactable = value;
                }

                // Children are visited even when the parent has neither component, so nested
                // controls are still reached.
                foreach (Transform child in cObject.transform)
                {
                    SetEnableUI(child.gameObject, value);
                }
            }
        }
    }
}
