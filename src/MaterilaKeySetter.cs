using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws a character: puts its body and head atlases and their palettes into this view's own
/// copy of its material.
/// </summary>
public class MaterilaKeySetter : MonoBehaviour
{
    private const string BODY_KEY = "_BodyTex";
    private const string HEAD_KEY = "_HeadTex";
    private const string BODY_PALETTE_KEY = "_BodyPaletteTex";
    private const string HEAD_PALETTE_KEY = "_HeadPaletteTex";

    [SerializeField]
    private Image image;

    private Material material;

    public void SetNewTextures(ActorModel _model)
    {
        SetNewTextures(_model.AnimationAtlasBody.texture, _model.AnimationAtlasHead.texture, _model.AtlasBodyPaletSwap.texture, _model.AtlasHeadPaletSwap.texture);
    }

    public void SetNewTextures(Texture2D _body, Texture2D _head, Texture2D _bodyPalette, Texture2D _headPalette)
    {
        if (material == null)
        {
            // A copy, so views shown side by side keep their own characters.
            material = new Material(image.material);
            image.material = material;
        }
        material.SetTexture(BODY_KEY, _body);
        material.SetTexture(HEAD_KEY, _head);
        material.SetTexture(BODY_PALETTE_KEY, _bodyPalette);
        material.SetTexture(HEAD_PALETTE_KEY, _headPalette);
    }
}
