/*
 * Shows one stat row from a DetailInfoBaseParamElementModel, which it reads once when Init runs.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DetailInfoBaseParamElementView : MonoBehaviour
{
	[SerializeField]
	private Image backgroundImage;
	[SerializeField]
	private TextMeshProUGUI leftText;
	[SerializeField]
	private TextMeshProUGUI rightText;

	private DetailInfoBaseParamElementModel detailInfoBaseParamElementModel;

	public void Init(DetailInfoBaseParamElementModel _detailInfoBaseParamElementModel)
	{
		detailInfoBaseParamElementModel = _detailInfoBaseParamElementModel;
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (detailInfoBaseParamElementModel.Active)
		{
			// The background acts as a stripe and shows only on Odd rows; both texts share the
			// model colour.
			backgroundImage.enabled = detailInfoBaseParamElementModel.Odd;
			leftText.text = detailInfoBaseParamElementModel.LeftText;
			rightText.text = detailInfoBaseParamElementModel.RightText;
			leftText.color = detailInfoBaseParamElementModel.textColor;
			rightText.color = detailInfoBaseParamElementModel.textColor;
		}
		else
		{
			// Inactive rows hide the stripe and blank both texts but keep their previous colour.
			backgroundImage.enabled = false;
			leftText.text = string.Empty;
			rightText.text = string.Empty;
		}
	}
}
