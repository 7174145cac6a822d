/*
 * Shows one stat difference row from a DetailInfoParamDiffElementModel, greyed out when its level
 * is locked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DetailInfoParamDiffElementView : MonoBehaviour
{
	[SerializeField]
	private Image backgroundImage;
	[SerializeField]
	private TextMeshProUGUI text;

	private DetailInfoParamDiffElementModel detailInfoBaseParamElementModel;

	public void Init(DetailInfoParamDiffElementModel _detailInfoBaseParamElementModel)
	{
		detailInfoBaseParamElementModel = _detailInfoBaseParamElementModel;
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (detailInfoBaseParamElementModel.Active)
		{
			// Locked rows tint the background and text grey but leave the background's enabled
			// state as it was; unlocked rows restore white and show the background only on Odd
			// rows.
			if (detailInfoBaseParamElementModel.Locked)
			{
				backgroundImage.color = Color.gray;
				text.color = Color.gray;
			}
			else
			{
				backgroundImage.color = Color.white;
				text.color = Color.white;
				backgroundImage.enabled = detailInfoBaseParamElementModel.Odd;
			}
			text.text = detailInfoBaseParamElementModel.Text;
		}
		else
		{
			backgroundImage.enabled = false;
			text.text = string.Empty;
		}
	}
}
