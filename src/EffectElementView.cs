/*
 * One pooled icon for an active effect, showing the effect's sprite and a fill progress taken from
 * the model's FillAmount.
 */
using UnityEngine.UI;
using UnityEngine;

public class EffectElementView : MonoBehaviour
{
	[SerializeField]
	private Image				effectImage;
	[SerializeField]
	private Image				progressImage;

	[SerializeField]
	private RectTransform	cachedRectTransform;

	private EffectModel			effectModel;

	public void CreateEffect(EffectModel _effectModel)
	{
		effectModel = _effectModel;
		gameObject.SetActive(true);
		// Moves the icon to the end of the sibling list, so the newest effect is laid out last.
		cachedRectTransform.SetAsLastSibling();
		UpdateUI();
	}

	public void DestroyEffect()
	{
		gameObject.SetActive(false);
	}

	public void UpdateEffect(EffectModel _effectModel)
	{
		effectModel = _effectModel;
		UpdateUI();
	}

	public void UpdateUI()
	{
		if (effectModel.Active)
		{
			effectImage.sprite = effectModel.EffectSprite;
			progressImage.fillAmount = effectModel.FillAmount;
		}
	}
}
