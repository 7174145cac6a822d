/*
 * On Start, matches the category header background to whether the featured block is active; with
 * no featured block, nothing changes.
 */
using UnityEngine;

public class ShopHeaderVisibilityController : MonoBehaviour
{
	[SerializeField]
	private ShopCategoryBlockView shopCategoryBlockView;
	[SerializeField]
	private GameObject featuredBlock;
	private void Start()
	{
		if (this.featuredBlock != null)
		{
			this.shopCategoryBlockView.UpdateHeaderVisibility(this.featuredBlock.activeSelf);
		}
	}
}
