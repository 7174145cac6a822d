/*
 * Shop screen that opens every configured category block when shown. On an orientation change, it
 * resizes the panel width, scrolls back to the top and passes the orientation on to each block.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : BasePanel
{
	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField]
	private RectTransform panelRoot;
	[SerializeField]
	private List<ShopCategoryBlockView> shopBlocks;
	public override void Show()
	{
		base.Show();
		for (int i = 0; i < this.shopBlocks.Count; i++)
		{
			this.shopBlocks[i].Show();
		}
	}
	public void Init(ShopTabEnum _newTab)
	{
		SoundsPlayer.Instance.OnButtonClick();
	}
	public void OnClickBackButton()
	{
		SoundsPlayer.Instance.OnButtonClick();
		this.Close();
	}
	protected override void OnChangeOrientation(Orientation _newOrientation)
	{
		base.OnChangeOrientation(_newOrientation);
		// The width is 840 in portrait and 550 otherwise; the height is kept.
		this.panelRoot.sizeDelta = new Vector2((_newOrientation != Orientation.Portrait) ? 550f : 840f, this.panelRoot.sizeDelta.y);
		this.scrollRect.verticalNormalizedPosition = 1f;
		for (int i = 0; i < this.shopBlocks.Count; i++)
		{
			this.shopBlocks[i].OnChangeOrientation(_newOrientation);
		}
	}
}
