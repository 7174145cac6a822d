/*
 * Runs a row of tab buttons where one is selected at a time. OnTabButtonPress deselects every
 * button and selects the pressed one. When changeTabOrder is set, it also reorders siblings so the
 * pressed tab draws above the shared background and the other tabs. The tab's panel is activated
 * only when a different button is pressed, unless canActivatedAgain allows repeats.
 * lastPressedButton remembers the last activated tab, and Clear forgets it so the next press
 * always activates.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseTabBar : MonoBehaviour
{
	[SerializeField] private bool canActivatedAgain;
	[SerializeField] protected bool changeTabOrder;
	[SerializeField] protected List<TabButton> tabButtonsList;
	[SerializeField] protected RectTransform topRectTransformBG;

	protected TabButton lastPressedButton;

	protected void Clear()
	{
		lastPressedButton = null;
	}

	public virtual void InitializeTabs()
	{
		Clear();

		for (int i = 0; i < tabButtonsList.Count; ++i)
		{
			tabButtonsList[i].gameObject.SetActive(true);
		}
	}

	protected void DeactivateAllButtons()
	{
		for (int i = 0; i < tabButtonsList.Count; ++i)
		{
			tabButtonsList[i].SetSelected(false);
		}

		if (changeTabOrder)
			this.ResetTabBarHierarchy();
	}

	public void SetAllInteractableState(bool state)
	{
		for (int i = 0; i < tabButtonsList.Count; ++i)
		{
			tabButtonsList[i].SetInteractable(state);
		}
	}

	public void SetButtonSelected(TabButton tabButton)
	{
		if (tabButton != null)
		{
			tabButton.SetSelected(true);

			if (changeTabOrder)
			{
				if (topRectTransformBG != null)
				{
					// The background is moved last first, then the button, so the selected button
					// ends on top of the background and the background above the other tabs.
					topRectTransformBG.SetAsLastSibling();
				}

				tabButton.CachedRectTransform.SetAsLastSibling();
			}
		}
	}

	public void OnTabButtonPress(TabButton tabButton)
	{
		DeactivateAllButtons();
		SetButtonSelected(tabButton);

		if (lastPressedButton != tabButton || canActivatedAgain)
		{
			tabButton.ActivateTabPanel();
			lastPressedButton = tabButton;
		}
	}

	private void ResetTabBarHierarchy()
	{
		for (int i = 0; i < this.tabButtonsList.Count; i++)
		{
			// Index Count - 1 - i reverses the list so the first button ends up as the last
			// sibling.
			this.tabButtonsList[i].CachedRectTransform.SetSiblingIndex(this.tabButtonsList.Count - 1 - i);
		}
	}
}
