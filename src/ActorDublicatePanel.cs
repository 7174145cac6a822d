/*
 * Shows the result of receiving duplicate copies of a character. It picks one of two animations
 * and closes itself when the chosen animation reports back. Init fills the labels and both actor
 * views, sets the trigger, then attaches a callback to that state's StateMachineBehaviour. If the
 * character is below max level, the callback counts the duplicates bar up. At max level, the
 * duplicates are shown as cash instead.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ActorDublicatePanel : BasePanel
{
	private const int STATE_MACHINE_BEHAVIOUR_CALLBACK_ADD_DUBLICATES_ID = 1;

	private const int STATE_MACHINE_BEHAVIOUR_CALLBACK_ADD_CASH_ID = 2;

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private TextMeshProUGUI characterNameText;

	[SerializeField]
	private TextMeshProUGUI characterJobText;

	[SerializeField]
	private CharacterLevelView characterLevelView;

	[SerializeField]
	private TextMeshProUGUI characterDublicatesText;

	[SerializeField]
	private TextMeshProUGUI characterRewardText;

	[SerializeField]
	private MaterilaKeySetter leftActorView;

	[SerializeField]
	private MaterilaKeySetter rightActorView;

	/// <summary>
	/// This is public so the caller can wire the button, which is not used in this class.
	/// </summary>
	public Button OkButton;

	private CharacterModel characterModel;

	private int newDublicatesCount;

	/// <summary>
	/// Returns the panel itself so the call can be chained. The level view is set to show Level + 1
	/// along with the duplicates still needed.
	/// </summary>
	public ActorDublicatePanel Init(CharacterModel _characterModel, int _newDublicatesCount)
	{
		characterModel = _characterModel;
		newDublicatesCount = _newDublicatesCount;
		characterNameText.text = characterModel.SettingsActorModel.GetName();
		characterNameText.color = ResourcesManager.GetRarityColor(characterModel.SettingsActorModel.Rarity);
		characterJobText.text = characterModel.SettingsActorModel.GetJobName();
		characterJobText.color = Color.white;
		leftActorView.SetNewTextures(characterModel.SettingsActorModel);
		rightActorView.SetNewTextures(characterModel.SettingsActorModel);
		bool maxLevelReached = _characterModel.MaxLevelReached();
		characterLevelView.NeedDublicates = characterModel.SettingsActorModel.DuplicatesAmountRequired;
		characterLevelView.Level = characterModel.Level + 1;
		characterDublicatesText.text = $"+{_newDublicatesCount}";
		if (maxLevelReached)
		{
			characterLevelView.CurrentDublicates = characterModel.DublicatesCount();
			// At max level, the duplicates are sold. For example, 3 new duplicates at a sell price
			// of 50 shows 150.
			characterRewardText.text = (_newDublicatesCount * characterModel.SettingsActorModel.SellPrice).ToString();
			animator.SetTrigger("ShowAddCash");
			StateCallbackAddCash behaviour = animator.GetBehaviour<StateCallbackAddCash>();
			// If the controller has no such behaviour, no callback is attached and the panel does
			// not close itself. OnCloseClick still closes it.
			if (behaviour != null)
			{
				StateMachineBehaviourCallbackEvent stateMachineBehaviourCallbackEvent = new StateMachineBehaviourCallbackEvent();
				stateMachineBehaviourCallbackEvent.SetOnStateEnter(OnShowCashFinish);
				behaviour.stateMachineBehaviourCallbackEvent = stateMachineBehaviourCallbackEvent;
			}
		}
		else
		{
			// The bar starts at the count before the new duplicates were added, so the coroutine
			// can animate the rise.
			characterLevelView.CurrentDublicates = characterModel.DublicatesCount() - newDublicatesCount;
			animator.SetTrigger("ShowAddDublicates");
			StateCallbackAddDublicates behaviour = animator.GetBehaviour<StateCallbackAddDublicates>();
			if (behaviour != null)
			{
				StateMachineBehaviourCallbackEvent stateMachineBehaviourCallbackEvent = new StateMachineBehaviourCallbackEvent();
				stateMachineBehaviourCallbackEvent.SetOnStateEnter(OnShowdDublicatesFinish);
				behaviour.stateMachineBehaviourCallbackEvent = stateMachineBehaviourCallbackEvent;
			}
		}
		return this;
	}

	public void OnShowdDublicatesFinish()
	{
		StartCoroutine(OnShowdDublicatesFinishEnumerator());
	}

	/// <summary>
	/// After waiting one frame, the coroutine steps the bar from the old count to the new one
	/// inclusive, 0.2 seconds apart. For example, a total of 5 with 2 new ones shows 3, 4 and 5,
	/// then holds for 1 second and closes.
	/// </summary>
	public IEnumerator OnShowdDublicatesFinishEnumerator()
	{
		yield return 0;
		WaitForSeconds delay = new WaitForSeconds(0.2f);
		for (int i = 0; i < newDublicatesCount + 1; i++)
		{
			characterLevelView.CurrentDublicates = characterModel.DublicatesCount() - newDublicatesCount + i;
			yield return delay;
		}
		yield return new WaitForSeconds(1f);
		Close();
	}

	public void OnShowCashFinish()
	{
		StartCoroutine(OnShowCashFinishEnumerator());
	}

	public IEnumerator OnShowCashFinishEnumerator()
	{
		yield return new WaitForSeconds(1f);
		Close();
	}

	public void OnCloseClick()
	{
		SoundsPlayer.Instance.OnButtonClick();
		Close();
	}
}
