/*
 * Holds one reel item's display name, reports its height from its RectTransform and toggles an
 * optional lock image.
 */
using UnityEngine;
using UnityEngine.UI;

public class RollItemElementView : MonoBehaviour
{
    [SerializeField]
    private GameObject lockImage;

    private RectTransform cachedRectTransform;
    private string itemName;

    public string ItemName
    {
        get
        {
            return this.itemName;
        }
        set
        {
            this.itemName = value;
        }
    }

    public float ElementHeight
    {
        get
        {
            // Fetches the RectTransform lazily, so the height can be read even if Awake has not
            // run yet.
            if (this.cachedRectTransform == null)
            {
                this.cachedRectTransform = GetComponent<RectTransform>();
            }

            return this.cachedRectTransform.rect.height;
        }
    }

    private void Awake()
    {
        this.cachedRectTransform = GetComponent<RectTransform>();
    }

    public void SetLockImage(bool state)
    {
        if (lockImage != null)
        {
            this.lockImage.SetActive(state);
        }
    }
}
