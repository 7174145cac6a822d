/*
 * Swaps the background sprite and aspect ratio to match the UI orientation. It applies the current
 * orientation once in Awake and again on each UIRoot.OnChangeOrientation event. OnDestroy
 * unsubscribes, so the static event stops calling this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class Background : MonoBehaviour
{
	[SerializeField]
	private Sprite landscapeSpriteBackground;

	[SerializeField]
	private Sprite verticalSpriteBackground;

	[SerializeField]
	private RectTransform rectTransform;

	[SerializeField]
	private AspectRatioFitter aspectRatioFitter;

	[SerializeField]
	private Image backgroundImage;

	private void Awake()
	{
		UpdateUI(UIRoot.Instance.CurrentOrientation);
		UIRoot.OnChangeOrientation += UpdateUI;
	}

	private void OnDestroy()
	{
		UIRoot.OnChangeOrientation -= UpdateUI;
	}

	private void UpdateUI(Orientation _orientation)
	{
		// Unity's overloaded == treats a destroyed component as null, so a late event call returns
		// here instead of touching destroyed objects.
		if (this == null || base.gameObject == null)
		{
			return;
		}
		if (_orientation == Orientation.LANDSCAPE)
		{
			aspectRatioFitter.aspectRatio = 2f;
			aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
			backgroundImage.sprite = landscapeSpriteBackground;
		}
		else
		{
			aspectRatioFitter.aspectRatio = 0.55f;
			aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;
			backgroundImage.sprite = verticalSpriteBackground;
		}
		rectTransform.offsetMin = Vector2.zero;
		rectTransform.offsetMax = Vector2.zero;
		// With zero offsets, these anchors stretch the image 7% past the parent at the top and at
		// the bottom.
		rectTransform.anchorMin = new Vector2(0f, -0.07f);
		rectTransform.anchorMax = new Vector2(1f, 1.07f);
		rectTransform.anchoredPosition = Vector2.zero;
	}
}
