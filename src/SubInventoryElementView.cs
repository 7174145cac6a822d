/*
 * One reward row bound to a SubElementModel. With a fly item, the row hands the sprites, type and
 * count to it; without one, it sets the icon and count text directly. The click button is shown
 * only when the model has a click callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SubInventoryElementView : MonoBehaviour
{

	[SerializeField] private GameObject clickButtonGameObject;
    [SerializeField] private Image oddBackground;
    [SerializeField] private Image iconImage;
    [SerializeField] private TextMeshProUGUI countText;

   	[SerializeField] Scripts.UI.Rewards.Fly.FlyItemView		flyItemView;

    private SubElementModel subElementModel;

    public Scripts.UI.Rewards.Fly.FlyItemView	FlyItem { get {return flyItemView;}}

    public void Init(SubElementModel subElement)
    {
        subElementModel = subElement;

        UpdateUI();
    }

    public void UpdateCount(int newCount)
    {
        if (subElementModel != null)
        {
        	// Only the text changes here; with a fly item attached, UpdateUI still passes the
        	// model's unchanged Count.
        	subElementModel.ElementCountText = newCount.ToString();
            UpdateUI();
        }
    }

    public void OnElementClick(bool isParcel)
    {
        if (subElementModel != null && subElementModel.OnElementClickCallback != null)
        {
            // The click sound plays only for parcel rows, and with no model or no callback nothing
            // happens at all.
            if(isParcel)
                SoundsPlayer.Instance.OnButtonClick();

            subElementModel.OnElementClickCallback.Invoke();
        }
    }

    private void UpdateUI()
    {
        if (subElementModel != null)
        {
        	// The odd background is always switched off here.
        	if (oddBackground != null)
                oddBackground.enabled = false;

            if (clickButtonGameObject != null)
                clickButtonGameObject.SetActive(subElementModel.OnElementClickCallback != null);

            if (flyItemView != null)
            {
            	flyItemView.Initialize(subElementModel.ElementSprite, subElementModel.RewardSprite, subElementModel.Type, subElementModel.Count);
            }
            else
            {
	            iconImage.sprite = subElementModel.ElementSprite;
	            countText.text = subElementModel.ElementCountText;
        	}
        }
    }

}
