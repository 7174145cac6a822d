/*
 * Shows the time left on an active job. It recomputes the remaining seconds from the job's end
 * time and the server clock on initialisation and then every updateTime seconds while enabled.
 * Once the end time has passed it raises TimerCompleteEvent and shows zero.
 */
using Scripts.Core.Types;
using Scripts.Extensions;
using Scripts.Models.Player.Jobs;
using Scripts.Services.ServerTime;
using Scripts.UI.Components;
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Scripts.UI.Panels.Jobs
{
	public class TimerView : DataContextView<ActiveJobModel>
	{
		[SerializeField] private TextMeshProUGUI labelText;

		[SerializeField] private float updateTime = 0.3f;

		private Coroutine coroutine;

		public event Action TimerCompleteEvent;

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			UpdateView();
		}

		/// <summary>
		/// The first refresh from the coroutine comes one interval after enabling; OnInitialize
		/// covers the immediate one.
		/// </summary>
		private void OnEnable()
		{
			coroutine = StartCoroutine(UpdateViewCoroutine());
		}

		private void OnDisable()
		{
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
			}
		}

		private IEnumerator UpdateViewCoroutine()
		{
			while (true)
			{
				yield return new WaitForSeconds(updateTime);

				UpdateView();
			}
		}

		private void UpdateView()
		{
			if (ContextData == null) return;

			// Truncated to whole seconds against server time.
			var timeLeft = (int)(ContextData.EndTime - SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime);
			// Strictly below zero: exactly 0 seconds shows zero without raising the event. Once
			// past the end, the event is raised on every tick.
			if (timeLeft < 0)
			{
				TimerCompleteEvent.SafeInvoke();

				timeLeft = 0;
			}
			labelText.text = TimeUtil.StringTimeFromSeconds(timeLeft);
		}
	}
}
