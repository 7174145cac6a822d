/*
 * Shows an active job's localised name and turns on the hot badge when the job's type is Hot.
 */
using Scripts.Models.Player.Jobs;
using Scripts.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI.Panels.Jobs
{
	public class TitleView : DataContextView<ActiveJobModel>
	{
		[SerializeField] private TextMeshProUGUI labelText;
		[SerializeField] private Image hotImage;

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			labelText.text = LocalizationProvider.GetString(ContextData.Name);
			// The badge is turned off for every other type, so a reused view does not keep a stale
			// badge.
			hotImage.gameObject.SetActive(ContextData.Type == JobType.Hot);
		}

		public void SetVisible(bool value)
		{
			gameObject.SetActive(value);
		}
	}
}
