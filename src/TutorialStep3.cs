/// <summary>
/// Runs the third tutorial step, which walks the player through opening a parcel. A gate sub-step
/// checks that parcels exist; then prompts have the player tap the inventory parcel entry and tap
/// the open button three times while the panel's parcel state advances. The step then waits for the
/// rewards, shows a message and finally points at the back button. Sub-steps find their panels
/// through ScreenController and end the whole step when one is missing, and the back button hidden
/// before the taps is shown again for the last prompt; TutorialComplited starts TutorialStep4.
/// </summary>
public class TutorialStep3 : BaseTutorialStep
{
	public TutorialStep3()
	{
		SubSteps.Add(new TutorialStep3Sub0());
		SubSteps.Add(new TutorialStep3Sub1());
		SubSteps.Add(new TutorialStep3Sub2());
		SubSteps.Add(new TutorialStep3Sub3());
		SubSteps.Add(new TutorialStep3Sub4());
		SubSteps.Add(new TutorialStep3Sub5());
		SubSteps.Add(new TutorialStep3Sub6());
	}

	public override void TutorialComplited()
	{
		base.TutorialComplited();

		TutorialManager.StartTutorial(new TutorialStep4());
	}

}

public class TutorialStep3Sub0 : BaseTutorialSubStep
{
	public TutorialStep3Sub0() { }

	/// <summary>
	/// With at least one parcel it calls SkipTutorialStep; with zero it ends the main step through
	/// TutorialComplited, so none of the parcel prompts run.
	/// </summary>
	public override void ProcessSubStep()
	{
		if (PlayerData.Instance.DataModel.Parcels.Count > 0)
		{
			mainStep.SkipTutorialStep();
		}
		else
		{
			mainStep.TutorialComplited();
		}
	}
}

public class TutorialStep3Sub1 : BaseTutorialSubStep
{
	private CityMapPanel panel;

	public TutorialStep3Sub1() { }

	public override void PrepareRequirements()
	{
		panel = ScreenController.Instance.GetExistPanel<CityMapPanel>();

		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No CityMapPanel panel");

			mainStep.TutorialComplited();

			return;
		}

		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		// The callback forwards the click to OnParcelElementClick before completing the sub-step.
		GetPanel().Init(panel.subInventoryPanel.parcelsModelView.gameObject, () =>
		{
			panel.subInventoryPanel.OnParcelElementClick();
			CompliteSubStep();
		}, ArrowPosition.Bottom, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB1_TEXT));

		return;
	}
}

public class TutorialStep3Sub2 : BaseTutorialSubStep
{
	private ParcelOpenPanel panel;

	public TutorialStep3Sub2() { }

	public override void PrepareRequirements()
	{
		panel = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();

		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ParcelOpenPanel panel");

			mainStep.TutorialComplited();

			return;
		}

		// The back button stays hidden through the tapping sub-steps until TutorialStep3Sub6
		// reactivates it.
		panel.backButtonGO.SetActive(false);

		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		TutorialManager.CheckToSendTutorialEvent("tutorial_gacha_button_clicked");
		TutorialManager.CheckToSendTutorialEvent("tutorial_gacha_started");

		GetPanel().Init(panel.openParcelButton.gameObject, () =>
		{
			panel.ShakeParcel();
			CompliteSubStep();
		}, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB2_TEXT));

		return;
	}
}

public class TutorialStep3Sub3 : BaseTutorialSubStep
{
	private ParcelOpenPanel panel;

	public TutorialStep3Sub3() { }

	public override void PrepareRequirements()
	{
		panel = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();

		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ParcelOpenPanel panel");

			mainStep.TutorialComplited();

			return;
		}

		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		TutorialManager.CheckToSendTutorialEvent("tutorial_parcel_tapped1");

		GetPanel().Init(panel.openParcelButton.gameObject, () =>
		{
			panel.ShakeParcel();
			// The second tap moves the parcel to ContainerAdded; the third tap, in the next
			// sub-step, moves it to ParcelItemsAdded.
			panel.SetParcelState(ParcelOpenState.ContainerAdded);
			CompliteSubStep();
		}, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB3_TEXT));

		return;
	}
}

public class TutorialStep3Sub4 : BaseTutorialSubStep
{
	private ParcelOpenPanel panel;

	public TutorialStep3Sub4() { }

	public override void PrepareRequirements()
	{
		panel = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();

		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ParcelOpenPanel panel");

			mainStep.TutorialComplited();

			return;
		}

		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		TutorialManager.CheckToSendTutorialEvent("tutorial_parcel_tapped2");

		// Unlike the earlier taps, this callback does not complete the sub-step: SaveAll runs
		// right after the rewards are requested, and completion is left to OnRewardShowed.
		GetPanel().Init(panel.openParcelButton.gameObject, () =>
		{
			panel.ShakeParcel();
			panel.SetParcelState(ParcelOpenState.ParcelItemsAdded);
			panel.SetParcelForegroundState(ParcelOpenState.ParcelItemsAdded);

			panel.ShowTutorialRewards(() => OnRewardShowed());

			PlayerData.Instance.SaveAll();
		}, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB4_TEXT));

		return;
	}

	private void OnRewardShowed()
	{
		TutorialManager.CheckToSendTutorialEvent("tutorial_parcel_tapped3");

		// OK is made non-interactable and CompliteSubStep is added as a close action, so this
		// sub-step finishes when ActorDublicatePanel closes by some other route.
		ActorDublicatePanel panel = ScreenController.Instance.GetExistPanel<ActorDublicatePanel>();
		panel.OkButton.interactable = false;
		panel.AddCloseActions(CompliteSubStep);
	}
}

public class TutorialStep3Sub5 : BaseTutorialSubStep
{
	public TutorialStep3Sub5() { }

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP3_SUB5_TEXT), () => CompliteSubStep());
	}
}

public class TutorialStep3Sub6 : BaseTutorialSubStep
{
	private ParcelOpenPanel panel;

	public TutorialStep3Sub6() { }

	public override void PrepareRequirements()
	{
		panel = ScreenController.Instance.GetExistPanel<ParcelOpenPanel>();

		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No ParcelOpenPanel panel");

			mainStep.TutorialComplited();

			return;
		}

		panel.backButtonGO.SetActive(true);

		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		// The prompt points at the back button, and its callback closes the parcel panel before
		// completing the last sub-step.
		GetPanel().Init(panel.backButtonGO, () =>
		{
			panel.Close();
			CompliteSubStep();
		}, ArrowPosition.Bottom, TutorialState.StateA);
	}
}
