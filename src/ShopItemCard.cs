/*
 * Shop card for one item. InvalidateModel stores the model, resets the scale, activates the card
 * and fills in the image, price and award amount. InitElement stores the buy callback, which
 * OnBuyItemClick calls with the model. Awake must run before InvalidateModel because it caches the
 * RectTransform. A store-localized price replaces the default, and a non-empty external sprite
 * name starts a download that swaps in a raw image.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCard : MonoBehaviour, IScrollRectElementModel<ShopItemModel>
{
	private const float HideOffset = 30f;
	[SerializeField]
	private Image itemImage;
	[SerializeField]
	private RawImage rawItemImage;
	[SerializeField]
	private TextMeshProUGUI nameText;
	[SerializeField]
	private TextMeshProUGUI priceText;
	[SerializeField]
	private Text cyrrilicPriceText;
	[SerializeField]
	private TextMeshProUGUI countText;
	private RectTransform cachedRectTransform;
	private ShopItemModel shopItemModel;
	private Callbacks.ShopItemModelCallback onBuyCallback;
	private Vector3 cachedPosition = new Vector3(0f, 0f, 0f);
	public float Height
	{
		get
		{
			return 300f;
		}
	}
	public float Width
	{
		get
		{
			return 200f;
		}
	}
	public GameObject GameObject
	{
		get
		{
			return base.gameObject;
		}
	}
	public ShopItemModel GetModel
	{
		get
		{
			return this.shopItemModel;
		}
	}
	private void Awake()
	{
		this.cachedRectTransform = base.GetComponent<RectTransform>();
	}
	public void InvalidateModel(ShopItemModel _newModel, float _newXPosition, float _newYPosition)
	{
		this.shopItemModel = _newModel;
		this.cachedRectTransform.localScale = Vector3.one;
		base.gameObject.SetActive(true);
		this.UpdateUI();
	}
	private void UpdateUI()
	{
		this.itemImage.overrideSprite = this.shopItemModel.Sprite;
		this.priceText.text = this.shopItemModel.Price;
		this.countText.text = this.shopItemModel.AwardAmount.ToString();
		string localizedPrice = string.Empty;
		if (StoreManager.Instance.localizaedPrices.TryGetValue(this.shopItemModel.BundleID, out localizedPrice))
		{
			// If the TextMeshPro font lacks any character of the localized price, the fallback UI
			// Text shows the price and the TMP label is hidden.
			if (!this.priceText.font.HasCharacters(localizedPrice))
			{
				this.cyrrilicPriceText.text = localizedPrice;
				this.cyrrilicPriceText.gameObject.SetActive(true);
				this.priceText.gameObject.SetActive(false);
			}
			this.priceText.text = localizedPrice;
		}
		if (!string.IsNullOrEmpty(this.shopItemModel.ExternalSpriteName))
		{
			base.StartCoroutine(this.LoadFromWWW());
		}
	}
	private IEnumerator LoadFromWWW()
	{
		WWW www = new WWW(this.shopItemModel.ExternalSpriteName);
		yield return www;
		// On a download error, the error is logged and the sprite image stays visible.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
		}
		else
		{
			this.rawItemImage.gameObject.SetActive(true);
			this.rawItemImage.texture = www.texture;
			this.itemImage.gameObject.SetActive(false);
		}
		yield break;
	}
	public void InitElement(Callbacks.ShopItemModelCallback _onBuyCallback)
	{
		this.onBuyCallback = _onBuyCallback;
	}
	public void Hide()
	{
		// Moves the card far off-screen: 200 × 30 = 6000 units left and 300 × 30 = 9000 units
		// down.
		this.cachedPosition.x = -this.Width * HideOffset;
		this.cachedPosition.y = -this.Height * HideOffset;
		this.cachedRectTransform.localPosition = this.cachedPosition;
	}
	public void OnBuyItemClick()
	{
		SoundsPlayer.Instance.OnButtonClick();
		// Clicks made before InitElement or InvalidateModel only play the sound.
		if (this.onBuyCallback != null && this.shopItemModel != null)
		{
			this.onBuyCallback(this.shopItemModel);
		}
	}
}
