/*
 * Debug panel that shows and changes global tuning values and player progress: the snake actor
 * limit, debug button visibility and experience.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Types;

public class DebugPanel : BasePanel
{
	[SerializeField]
	private TextMeshProUGUI maxActorsInSnake;
	[SerializeField]
	private Toggle showDebudButtons;

	[SerializeField]
	private Slider slider;
	[SerializeField]
	private Text xpButtonText;

	public override void Show()
	{
		base.Show();
		maxActorsInSnake.text = PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE.ToString();
		showDebudButtons.isOn = PublicVariables.ShowDebugButtons;
	}

	public void OnResetProgress()
	{
		// All PlayerPrefs are deleted and written before quitting, so progress kept there is gone
		// on the next launch.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		Application.Quit();
	}

	public void OnAddAllActorsButton()
	{
		Singleton<PlayerData>.Instance.DataModel.DebugInitialization();
	}

	public void OnChangeMaxActorsInSnake(int delta)
	{
		// The shared limit in PublicVariables is changed directly and is not saved by this panel;
		// the label is then refreshed from it.
		PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE += delta;
		maxActorsInSnake.text = PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE.ToString();
	}

	public void OnShowDebugButtons()
	{
		PublicVariables.ShowDebugButtons = showDebudButtons.isOn;
	}

	public void OnSliderValueChange()
	{
		// The slider value is truncated to an int here and in AddXp, so the label matches the
		// amount added.
		xpButtonText.text = string.Format("add xp = {0}", (int)slider.value);
	}

	public void AddXp()
	{
		Singleton<PlayerData>.Instance.DataModel.AddXp((int)slider.value, AddRewardReason.Undeffined);
	}

	public void ResetXp()
	{
		Singleton<PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Reset();
		Singleton<PlayerData>.Instance.SaveAll();
	}
}
