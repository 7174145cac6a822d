/*
 * Fills a fixed set of stat rows for a character, showing each stat at its current level and
 * colouring it against the same actor at level 0. Init loads both actor models and creates one
 * blank model per serialized row view. GenerateParamsBlock then fills those models in a fixed
 * order through AddParam, and only after that are the views initialised. Skipped stats and
 * leftover rows keep Active false and render empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Scripts.Core.Types;

public class BaseParamsView : MonoBehaviour
{
	private const string PARAMS_FORMAT = "{0}:";
	private const string PERCENT_FORMAT = "{0}%";

	[SerializeField]
	private List<DetailInfoBaseParamElementView> detailInfoBaseParamElementView = new List<DetailInfoBaseParamElementView>();

	private List<DetailInfoBaseParamElementModel> modelsList;
	private ActorModel baseActorModel;
	private ActorModel currentActorModel;

	private int currentInfoParam;

	/// <summary>
	/// Returns null when index is at or past the number of row views.
	/// </summary>
	public GameObject GetInfoBaseGOById(int index)
	{
		if (detailInfoBaseParamElementView.Count > index)
		{
			return detailInfoBaseParamElementView[index].gameObject;
		}
		return null;
	}

	public void Init(CharacterModel _characterModel)
	{
		baseActorModel = Singleton<SettingsProvider>.Instance.Actors.GetActorModelByIdAndLevel(_characterModel.ID, 0);
		currentActorModel = Singleton<SettingsProvider>.Instance.Actors.GetActorModelByIdAndLevel(_characterModel.ID, _characterModel.Level);

		modelsList = new List<DetailInfoBaseParamElementModel>();
		// Odd is set by slot index, so slots 0, 2 and 4 get a background; AddParam fills slots
		// from 0 without gaps, so visible rows alternate.
		for (int i = 0; i < detailInfoBaseParamElementView.Count; i++)
		{
			DetailInfoBaseParamElementModel model = new DetailInfoBaseParamElementModel
			{
				Active = false,
				Odd = i % 2 == 0
			};
			modelsList.Add(model);
		}

		// Reset so a second Init writes from the first slot again.
		currentInfoParam = 0;

		GenerateParamsBlock();

		// Views are initialised after filling because each view reads its model only once, in
		// Init.
		for (int i = 0; i < detailInfoBaseParamElementView.Count; i++)
		{
			detailInfoBaseParamElementView[i].Init(modelsList[i]);
		}
	}

	private void GenerateParamsBlock()
	{
		AddCategory();

		AddHP();

		AddDamage();
		AddSplashDamage();

		AddAttackSpeed();
		AddSpeed();

		AddRange();

		AddCriticalDamageChance();
		AddDefence();
	}

	private void AddCategory()
	{

		AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_CATEGORY), currentActorModel.GetCategoryName(), Color.white);
	}

	private void AddHP()
	{
		AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_HP), currentActorModel.MaxHealth.ToString(), CompareParams(baseActorModel.MaxHealth, currentActorModel.MaxHealth));
	}

	private void AddDamage()
	{
		// The magnitude is shown and compared, and the label switches to healing when isHealler is
		// set; zero damage adds no row.
		float damage = Mathf.Abs(currentActorModel.Damage);

		if (damage > 0)
		{
			AddParam(LocalizationProvider.GetString(currentActorModel.isHealler ? StringKey.DETAIL_INFO_PARAM_HEALING : StringKey.DETAIL_INFO_PARAM_DAMAGE), damage.ToString(), CompareParams(Mathf.Abs(baseActorModel.Damage), Mathf.Abs(currentActorModel.Damage)));
		}
	}

	private void AddSplashDamage()
	{
		float splashDamage = Mathf.Abs(currentActorModel.SplashDamage);

		if (splashDamage > 0)
		{
			AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_SPLASH_DAMAGE), splashDamage.ToString(), CompareParams(Mathf.Abs(baseActorModel.SplashDamage), Mathf.Abs(currentActorModel.SplashDamage)));
		}
	}

	private void AddAttackSpeed()
	{
		AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_ATTACK_SPEED), currentActorModel.DelayInSec.ToString(), CompareParams(baseActorModel.DelayInSec, currentActorModel.DelayInSec));
	}

	private void AddSpeed()
	{
		AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_SPEED), currentActorModel.Speed.ToString(), CompareParams(baseActorModel.Speed, currentActorModel.Speed));
	}

	private void AddRange()
	{
		AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_RANGE), currentActorModel.AttackDistance.ToString(), CompareParams(baseActorModel.AttackDistance, currentActorModel.AttackDistance));
	}

	private void AddCriticalDamageChance()
	{
		float criticalChance = currentActorModel.CriticalChancePercent;

		if (criticalChance > 0)
		{
			AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_CRITICAL_CHANCE), string.Format(PERCENT_FORMAT, criticalChance.ToString()), CompareParams(baseActorModel.CriticalChancePercent, currentActorModel.CriticalChancePercent));
		}
	}

	private void AddDefence()
	{
		float defence = currentActorModel.DefensePercent;

		if (defence > 0)
		{
			// Defence is truncated to an int for display, so 12.7 shows as 12%, while the colour
			// compares the untruncated values.
			AddParam(LocalizationProvider.GetString(StringKey.DETAIL_INFO_PARAM_DEFENSE), string.Format(PERCENT_FORMAT, ((int)defence).ToString()), CompareParams(baseActorModel.DefensePercent, currentActorModel.DefensePercent));
		}
	}


	private Color CompareParams(float baseParam, float currentParam)
	{
		// White unless current exceeds base by at least Mathf.Epsilon, then green; base 100 and
		// current 120 give green, and equal values give white.
		if (currentParam - baseParam < Mathf.Epsilon)
		{
			return Color.white;
		}
		else if (currentParam - baseParam > 0)
		{
			return Color.green;
		}

		return Color.red;
	}

	private void AddParam(string _leftText, string _rightText, Color _textColor)
	{
		// Each call fills the next slot and advances currentInfoParam; the index is not checked
		// against modelsList, so every added stat needs a slot.
		DetailInfoBaseParamElementModel model = modelsList[currentInfoParam];
		model.Active = true;
		model.LeftText = string.Format(PARAMS_FORMAT, _leftText);
		model.RightText = _rightText;
		model.textColor = _textColor;
		currentInfoParam++;
	}
}
