using UnityEngine;

/// <summary>
/// Field object drawn as one cell of an atlas on a mesh. imageSettings holds the atlas columns and
/// rows in x and y and the shown cell in z and w.
/// </summary>
public class BaseMeshFieldComponent : BaseFieldComponent
{
    public Vector4 imageSettings = new Vector4(1, 1, 0, 0);
    public Vector2 imageId;

    protected MeshRenderer meshImage;

    protected override void Awake()
    {
        base.Awake();
        meshImage = GetComponent<MeshRenderer>();
    }

    protected override void Start()
    {
        base.Start();
        UpdateImagePosition(imageSettings);
    }

    protected virtual void Update()
    {
    }

    public void UpdateImagePosition(Vector4 _settings)
    {
        if (meshImage == null || _settings.x <= 0 || _settings.y <= 0)
            return;

        var cellSize = new Vector2(1f / _settings.x, 1f / _settings.y);
        meshImage.material.mainTextureScale = cellSize;
        meshImage.material.mainTextureOffset = new Vector2(_settings.z * cellSize.x, _settings.w * cellSize.y);
    }

    public void RemoveFromMap(DeadReason _reason)
    {
        DestroyThis(_reason);
    }
}
