/*
 * Lists the stat differences of one level in a fixed set of row views. Init creates one blank
 * model per row, and all of them share the lock flag. GenerateParamsBlock then appends text, in a
 * fixed order, for each difference the ActorDiffModel reports, and the views are initialised from
 * the models. Rows with no difference stay inactive and show nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParamsDiffView : MonoBehaviour
{
	private const string PARAMS_FORMAT = "{0}:";
	private const string PERCENT_FORMAT = "{0}%";

	[SerializeField]
	private List<DetailInfoParamDiffElementView> paramElementsViewList = new List<DetailInfoParamDiffElementView>();

	private List<DetailInfoParamDiffElementModel> modelsList;
	private ActorDiffModel actorDiffModel;

	private int currentInfoParam;

	public void Init(bool _locked, ActorDiffModel _actorDiffModel)
	{
		actorDiffModel = _actorDiffModel;
		modelsList = new List<DetailInfoParamDiffElementModel>();
		// Odd by slot index gives alternating stripes because AddParam fills slots from 0 without
		// gaps.
		for (int i = 0; i < paramElementsViewList.Count; i++)
		{
			DetailInfoParamDiffElementModel model = new DetailInfoParamDiffElementModel
			{
				Active = false,
				Odd = i % 2 == 0,
				Locked = _locked
			};
			modelsList.Add(model);
		}

		currentInfoParam = 0;

		GenerateParamsBlock();

		for (int i = 0; i < paramElementsViewList.Count; i++)
		{
			paramElementsViewList[i].Init(modelsList[i]);
		}
	}

	private void GenerateParamsBlock()
	{
		// The order here is the display order; a missing difference moves the later ones up a row.
		if (actorDiffModel.HasAbilityDiff)
		{
			AddParam(actorDiffModel.AbilityDiffText);
		}
		if (actorDiffModel.HasDeathTimerPercentDiff)
		{
			AddParam(actorDiffModel.DeathTimerPercentDiffText);
		}

		if (actorDiffModel.HasHPDiff)
		{
			AddParam(actorDiffModel.HPDiffText);
		}

		if (actorDiffModel.HasDamageDiff)
		{
			AddParam(actorDiffModel.DamageDiffText);
		}
		if (actorDiffModel.HasSplashDamageDiff)
		{
			AddParam(actorDiffModel.SplashDamageDiffText);
		}

		if (actorDiffModel.HasAttackSpeedDiff)
		{
			AddParam(actorDiffModel.AttackSpeedDiffText);
		}
		if (actorDiffModel.HasSpeedDiff)
		{
			AddParam(actorDiffModel.SpeedDiffText);
		}

		if (actorDiffModel.HasRangeDiff)
		{
			AddParam(actorDiffModel.RangeDiffText);
		}

		if (actorDiffModel.HasCritDamageChanceDiff)
		{
			AddParam(actorDiffModel.CritDamageChanceDiffText);
		}

		if (actorDiffModel.HasDefenseDiff)
		{
			AddParam(actorDiffModel.DefenseDiffText);
		}
	}

	private void AddParam(string text)
	{
		// Differences beyond the number of rows are dropped, so with 4 rows and 6 differences the
		// last 2 reported are not shown.
		if (currentInfoParam < modelsList.Count)
		{
			DetailInfoParamDiffElementModel model = modelsList[currentInfoParam];
			model.Active = true;
			model.Text = text;
			currentInfoParam++;
		}
	}
}
