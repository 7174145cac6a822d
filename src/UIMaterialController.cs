using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Greys out UI elements with the shared grayscale material.
/// </summary>
public static class UIMaterialController
{
    private const string GRAYSCALE_MATERIAL_PATH = "Materials/UIGrayscale";

    private static Material grayscaleMaterial;

    public static Material GrayscaleMaterial
    {
        get
        {
            if (grayscaleMaterial == null)
            {
                grayscaleMaterial = Resources.Load<Material>(GRAYSCALE_MATERIAL_PATH);
            }
            return grayscaleMaterial;
        }
    }

    /// <summary>
    /// _state true gives the graphics of _target (and of its children with _includeChildren) their
    /// own look back; false greys them out.
    /// </summary>
    public static void SetGrayscaleMaterial(bool _state, GameObject _target, bool _includeChildren = false)
    {
        Graphic[] graphics = _includeChildren ? _target.GetComponentsInChildren<Graphic>(true) : _target.GetComponents<Graphic>();
        foreach (Graphic graphic in graphics)
        {
            graphic.material = _state ? null : GrayscaleMaterial;
        }
    }
}
