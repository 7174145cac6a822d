using UnityEngine;

/// <summary>
/// Mesh field object whose atlas is given at run time, such as a fallen fighter's body.
/// </summary>
public class BaseCollectable : BaseMeshFieldComponent
{
    public void Init(Sprite _sprite, Vector4 _imageSettings)
    {
        imageSettings = _imageSettings;
        if (meshImage != null && _sprite != null)
        {
            meshImage.material.mainTexture = _sprite.texture;
        }
        UpdateImagePosition(imageSettings);
    }
}
