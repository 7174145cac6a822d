/*
 * Shows one level card with its lock state, level label and that level's stat differences through
 * ParamsDiffView.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DetailInfoLevelBlockView : MonoBehaviour
{
	[SerializeField]
	private Sprite unlockedBackgroundSprite;
	[SerializeField]
	private Sprite lockedBackgroundSprite;

	[SerializeField]
	private Image backgroundImage;
	[SerializeField]
	private TextMeshProUGUI levelText;
	[SerializeField]
	private ParamsDiffView paramsDiffView;
	[SerializeField]
	private GameObject lockGameObj;

	public void Init(int level, bool _locked, ActorDiffModel _actorDiffModel)
	{
		backgroundImage.sprite = _locked ? lockedBackgroundSprite : unlockedBackgroundSprite;
		// level is zero-based here, so level 0 is shown as the localized level word followed by 1.
		levelText.text = string.Format("{0} {1}", LocalizationProvider.GetString(StringKey.LEVEL), level + 1);
		paramsDiffView.Init(_locked, _actorDiffModel);
		lockGameObj.SetActive(_locked);
	}
}
