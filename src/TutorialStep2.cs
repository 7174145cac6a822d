/*
 * Drives the second tutorial step: a fixed list of sub-steps, run in the order they are added,
 * that goes from the roll screen through squad selection into a scripted battle and waits for the
 * main map to load. Most gameplay sub-steps share one pattern. A prompt freezes the snake, and a
 * swipe in the shown direction restores movement and forwards that swipe to the main snake. A
 * SnakeMovement entry then lets the snake move for a set time before freezing it again. Sub-steps
 * share state only through singletons such as GameManager (whose GameMode is cast to
 * TutorialGameMode), ScreenController and InputManager, and TutorialComplited then starts
 * TutorialStep3.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutorialStep2 : BaseTutorialStep
{
	/// <summary>
	/// The order here is the play order, so moving an entry changes when the snake is frozen or
	/// released; sub-steps from TutorialStep1 are reused in between. Trace: Sub3 freezes the snake
	/// after 1.5 s, Sub4 waits for a right swipe and releases it, and SnakeMovement(1.1f) freezes
	/// it 1.1 s later. This repeats through Sub10, which releases the snake with no timer after it
	/// because Sub11 freezes it on container pickup.
	/// </summary>
	public TutorialStep2()
	{
		SubSteps.Add(new TutorialStep2Sub0());
		SubSteps.Add(new TutorialStep1Sub1());
		SubSteps.Add(new TutorialStep1Sub2());
		SubSteps.Add(new TutorialStep2Sub1());
		SubSteps.Add(new TutorialStep1Sub9());
		SubSteps.Add(new TutorialStep2Sub2());
		SubSteps.Add(new TutorialStep2Sub3());
		SubSteps.Add(new TutorialStep2Sub4());
		// Each float is how many seconds the snake moves after the preceding prompt releases it.
		SubSteps.Add(new SnakeMovement(1.1f));
		SubSteps.Add(new TutorialStep2Sub5());
		SubSteps.Add(new SnakeMovement(1.33f));
		SubSteps.Add(new TutorialStep2Sub6());
		SubSteps.Add(new SnakeMovement(0.7f));
		SubSteps.Add(new TutorialStep2Sub7());
		SubSteps.Add(new SnakeMovement(1.7f));
		SubSteps.Add(new TutorialStep2Sub8());
		SubSteps.Add(new SnakeMovement(1.25f));
		SubSteps.Add(new TutorialStep2Sub9());
		SubSteps.Add(new SnakeMovement(1f));
		SubSteps.Add(new TutorialStep2Sub10());
		SubSteps.Add(new TutorialStep2Sub11());
		SubSteps.Add(new TutorialStep2Sub12());
		SubSteps.Add(new TutorialStep2Sub13());
		SubSteps.Add(new TutorialStep2Sub14());
		SubSteps.Add(new TutorialStep2Sub15());
		SubSteps.Add(new TutorialStep2Sub16());
	}

	/// <summary>
	/// The base completion runs first, and only then does TutorialStep3 start.
	/// </summary>
	public override void TutorialComplited()
	{
		base.TutorialComplited();

		TutorialManager.StartTutorial(new TutorialStep3());
	}
}

public class TutorialStep2Sub0 : BaseTutorialSubStep
{
	public TutorialStep2Sub0() { }

	/// <summary>
	/// When SelectSquadPanel is already the top panel, this asks mainStep to go to
	/// TutorialStep2Sub2 and skip, and base preparation is not run in that branch.
	/// </summary>
	public override void PrepareRequirements()
	{
		TutorialManager.CheckToSendTutorialEvent("tutorial_squadselect_ended");

		Panel topPanel = ScreenController.Instance.GetTop();
		Type panelType = topPanel.GetType();

		if (panelType == typeof(SelectSquadPanel))
		{
			mainStep.GoToTutorialStep(typeof(TutorialStep2Sub2));
			mainStep.SkipTutorialStep();
		}
		else
		{
			base.PrepareRequirements();
		}
	}

	public override void ProcessSubStep()
	{
		// Completion is left to the callback passed to the panel.
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB0_TEXT), () => CompliteSubStep());

		return;
	}
}

public class TutorialStep2Sub1 : BaseTutorialSubStep
{
	private RollPanel panel;

	public TutorialStep2Sub1() { }

	public override void PrepareRequirements()
	{
		panel = ScreenController.Instance.GetExistPanel<RollPanel>();

		// Without a RollPanel there is nothing to point at, so the step ends through
		// mainStep.TutorialComplited and base preparation is skipped.
		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No RollPanel panel");

			mainStep.TutorialComplited();

			return;
		}

		panel.StartTutorialRoll();
		// Every character in the player data is resurrected before the prompt is shown.
		foreach (var item in PlayerData.Instance.DataModel.Characters.Characters)
		{
			item.Resurrect();
		}

		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		// The prompt highlights the squad button; its callback runs the button's own click handler
		// before completing, so that action happens before the following sub-steps, which expect a
		// SelectSquadPanel.
		GetPanel().Init(panel.SelectSquadButton,
						() =>
						{
							panel.OnSelectSquadButtonClick();
							CompliteSubStep();
						},
						ArrowPosition.Top,
						TutorialState.StateB,
						true,
						5f,
						LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB1_TEXT));

		return;
	}
}

public class TutorialStep2Sub2 : BaseTutorialSubStep
{
	private SelectSquadPanel panel;

	public TutorialStep2Sub2() { }

	public override void PrepareRequirements()
	{
		panel = ScreenController.Instance.GetExistPanel<SelectSquadPanel>();

		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectSquadPanel panel");

			mainStep.TutorialComplited();

			return;
		}

		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		// Subscribing before StartTutorialBattle means a game start raised during that call is
		// still seen.
		GameManager.OnGameStarted += OnGameStarted;

		panel.StartTutorialBattle();

		BattlePanel battlePanel = ScreenController.Instance.GetExistPanel<BattlePanel>();

		// BattlePanel may not exist yet, so the settings button is hidden only when one is found.
		if (battlePanel != null)
		{
			battlePanel.SettingsButto.SetActive(false);
		}
	}

	private void OnGameStarted()
	{
		TutorialManager.CheckToSendTutorialEvent("tutorial_gameplay_started");

		// Unsubscribing keeps a later game start from completing this sub-step again.
		GameManager.OnGameStarted -= OnGameStarted;

		CompliteSubStep();
	}
}

public class TutorialStep2Sub3 : BaseTutorialSubStep
{
	public TutorialStep2Sub3() { }

	/// <summary>
	/// Attacks stop at once while the snake keeps moving for 1.5 s; the coroutine then freezes
	/// movement so the next swipe prompt starts from a standstill.
	/// </summary>
	public override void ProcessSubStep()
	{
		MainController.Instance.StartCoroutine(WaitToShowPopup());

		((TutorialGameMode)GameManager.Instance.GameMode).StopAttacks();
	}

	private IEnumerator WaitToShowPopup()
	{
		yield return new WaitForSeconds(1.5f);

		((TutorialGameMode)GameManager.Instance.GameMode).StopSnakeMovements();
		CompliteSubStep();
	}
}

public class TutorialStep2Sub4 : BaseTutorialSubStep
{
	private TutorialPanel panel;

	public TutorialStep2Sub4() { }

	public override void ProcessSubStep()
	{
		panel = GetPanel();

		// The gesture vector (1, 0) shows a right swipe, the only direction the handler accepts.
		panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB4_TEXT), TutorialState.StateB, new Vector2(1, 0));

		InputManager.Instance.MovementTraked += OnMovementTraked;
	}

	/// <summary>
	/// Other directions are ignored and the handler stays subscribed. On a right swipe it
	/// unsubscribes first so it runs once, then restores movement and passes the swipe to the main
	/// snake so it heads right as it moves again.
	/// </summary>
	private void OnMovementTraked(InputMovementDirection direction)
	{
		if (direction == InputMovementDirection.Right)
		{
			InputManager.Instance.MovementTraked -= OnMovementTraked;

			((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
			((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

			panel.Close();
			CompliteSubStep();
		}
	}
}

/// <summary>
/// Timer sub-step placed after each swipe prompt: the released snake moves for timerSec seconds,
/// then movement is frozen and the sub-step completes.
/// </summary>
public class SnakeMovement : BaseTutorialSubStep
{
    /// <summary>
    /// Seconds to wait before freezing, fixed at construction; values such as 1.1f set how long the
    /// snake travels between prompts.
    /// </summary>
    private readonly float timerSec;
	public SnakeMovement(float time) 
    {
        timerSec = time;
    }

	public override void ProcessSubStep()
	{
        MainController.Instance.StartCoroutine(WaitToStop());
	}
    
	private IEnumerator WaitToStop()
	{
		yield return new WaitForSeconds(timerSec);

		((TutorialGameMode)GameManager.Instance.GameMode).StopSnakeMovements();
		CompliteSubStep();
	}
}

public class TutorialStep2Sub5 : BaseTutorialSubStep
{
	private TutorialPanel panel;

	public TutorialStep2Sub5() { }

	public override void ProcessSubStep()
	{
		panel = GetPanel();

		// (0, -1) pairs with the Down check in the handler; the other swipe sub-steps use the same
		// shape with their own vector and direction.
		panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB5_TEXT), TutorialState.StateB, new Vector2(0, -1));

		InputManager.Instance.MovementTraked += OnMovementTraked;
	}

	private void OnMovementTraked(InputMovementDirection direction)
	{
		if (direction == InputMovementDirection.Down)
		{
			InputManager.Instance.MovementTraked -= OnMovementTraked;

			((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
			((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

			panel.Close();
			CompliteSubStep();
		}
	}
}

public class TutorialStep2Sub6 : BaseTutorialSubStep
{
	public TutorialStep2Sub6() { }

	public override void ProcessSubStep()
	{
		// The head attacks the mode's destructable while movement is still frozen, and the message
		// appears one second later. Movement is restored only from the message callback, before
		// SnakeMovement(0.7f) times the next stretch.
		GameManager.Instance.GameMode.MainSnakeHead.attackableComponent.Attack(((TutorialGameMode)GameManager.Instance.GameMode).destructable);

		MainController.Instance.StartCoroutine(WaitMessage());
	}

	private IEnumerator WaitMessage()
	{
		yield return new WaitForSeconds(1f);

		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB6_TEXT), () => OnMessageShowed(), TutorialState.StateB);
	}

	private void OnMessageShowed()
	{
		((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
		CompliteSubStep();
	}
}

public class TutorialStep2Sub7 : BaseTutorialSubStep
{
	private TutorialPanel panel;

	public TutorialStep2Sub7() { }

	public override void ProcessSubStep()
	{
		panel = GetPanel();

		panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB7_TEXT), TutorialState.StateB, new Vector2(1, 0));

		InputManager.Instance.MovementTraked += OnMovementTraked;
	}

	private void OnMovementTraked(InputMovementDirection direction)
	{
		if (direction == InputMovementDirection.Right)
		{
			InputManager.Instance.MovementTraked -= OnMovementTraked;

			((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
			((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

			panel.Close();
			CompliteSubStep();
		}
	}
}

public class TutorialStep2Sub8 : BaseTutorialSubStep
{
	private TutorialPanel panel;

	public TutorialStep2Sub8() { }

	public override void ProcessSubStep()
	{
		panel = GetPanel();

		// (0, 1) is an upward swipe, matching the Up check below.
		panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB8_TEXT), TutorialState.StateB, new Vector2(0, 1));

		InputManager.Instance.MovementTraked += OnMovementTraked;
	}

	private void OnMovementTraked(InputMovementDirection direction)
	{
		if (direction == InputMovementDirection.Up)
		{
			InputManager.Instance.MovementTraked -= OnMovementTraked;

			((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
			((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

			panel.Close();
			CompliteSubStep();
		}
	}
}

public class TutorialStep2Sub9 : BaseTutorialSubStep
{
	private TutorialPanel panel;

	public TutorialStep2Sub9() { }

	public override void ProcessSubStep()
	{
		panel = GetPanel();

		// (-1, 0) is a left swipe, matching the Left check below.
		panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB9_TEXT), TutorialState.StateB, new Vector2(-1, 0));

		InputManager.Instance.MovementTraked += OnMovementTraked;
	}

	private void OnMovementTraked(InputMovementDirection direction)
	{
		if (direction == InputMovementDirection.Left)
		{
			InputManager.Instance.MovementTraked -= OnMovementTraked;

			((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
			((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

			panel.Close();
			CompliteSubStep();
		}
	}
}

public class TutorialStep2Sub10 : BaseTutorialSubStep
{
	private TutorialPanel panel;

	public TutorialStep2Sub10() { }

	public override void ProcessSubStep()
	{
		panel = GetPanel();

		// After this down swipe the snake keeps moving with no timer; the next sub-step freezes it
		// on container pickup instead.
		panel.InitWithGesture(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB10_TEXT), TutorialState.StateB, new Vector2(0, -1));

		InputManager.Instance.MovementTraked += OnMovementTraked;
	}

	private void OnMovementTraked(InputMovementDirection direction)
	{
		if (direction == InputMovementDirection.Down)
		{
			InputManager.Instance.MovementTraked -= OnMovementTraked;

			((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
			((TutorialGameMode)GameManager.Instance.GameMode).MainSnake.OnInputUpdated(direction);

			panel.Close();
			CompliteSubStep();
		}
	}
}

public class TutorialStep2Sub11 : BaseTutorialSubStep
{
	public TutorialStep2Sub11() { }

	/// <summary>
	/// Completion waits for the mode's containerCollected event rather than for a timer or input.
	/// </summary>
	public override void ProcessSubStep()
	{
		((TutorialGameMode)GameManager.Instance.GameMode).containerCollected += ContainerCollected;
	}

	/// <summary>
	/// Unsubscribing first makes only the first pickup count; movement and attacks are then frozen
	/// while the message is open.
	/// </summary>
	private void ContainerCollected()
	{
		((TutorialGameMode)GameManager.Instance.GameMode).containerCollected -= ContainerCollected;
		((TutorialGameMode)GameManager.Instance.GameMode).StopSnakeMovements();
		((TutorialGameMode)GameManager.Instance.GameMode).StopAttacks();

		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB11_TEXT), () => CompliteSubStep());
	}
}

public class TutorialStep2Sub12 : BaseTutorialSubStep
{
	public TutorialStep2Sub12() { }

	/// <summary>
	/// The first enemy spawns during preparation, before base preparation and the prompt, so it is
	/// present when the message appears.
	/// </summary>
	public override void PrepareRequirements()
	{
		((TutorialGameMode)GameManager.Instance.GameMode).SpawnFirstEnemy();

		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB12_TEXT), () => CompliteSubStep(), TutorialState.StateB);
	}
}

public class TutorialStep2Sub13 : BaseTutorialSubStep
{
	private BattlePanel panel;

	public TutorialStep2Sub13() { }

	/// <summary>
	/// The BattlePanel is looked up here rather than in PrepareRequirements; if it is missing the
	/// step ends without starting the coroutine.
	/// </summary>
	public override void ProcessSubStep()
	{
		panel = ScreenController.Instance.GetExistPanel<BattlePanel>();

		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectSquadPanel panel");

			mainStep.TutorialComplited();

			return;
		}

		MainController.Instance.StartCoroutine(WaitToStop());
	}

	/// <summary>
	/// Trace: attacks restored, 1 s pause, movement restored and the head attacks the first enemy.
	/// 0.5 s later that enemy is destroyed with DeadReason.Cheat and the objective text gets
	/// arguments 1 and 2. Then movement freezes and the prompt points at ObjectileGO.
	/// </summary>
	private IEnumerator WaitToStop()
	{
		((TutorialGameMode)GameManager.Instance.GameMode).RestoreAttacks();

		yield return new WaitForSeconds(1f);

		((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();
		GameManager.Instance.GameMode.MainSnakeHead.attackableComponent.Attack(((TutorialGameMode)GameManager.Instance.GameMode).firstEnemy.damagableComponent);
		yield return new WaitForSeconds(0.5f);

		((TutorialGameMode)GameManager.Instance.GameMode).firstEnemy.DestroyThis(DeadReason.Cheat);
		GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_ENEMIES, 1, 2);

		((TutorialGameMode)GameManager.Instance.GameMode).StopSnakeMovements();

		GetPanel().Init(panel.ObjectileGO, () => CompliteSubStep(), ArrowPosition.Top, TutorialState.StateB, false, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB13_TEXT));
	}
}

public class TutorialStep2Sub14 : BaseTutorialSubStep
{
	public TutorialStep2Sub14() { }

	public override void ProcessSubStep()
	{
		((TutorialGameMode)GameManager.Instance.GameMode).SpawnSecondEnemy();

		MainController.Instance.StartCoroutine(WaitToStop());
	}

	/// <summary>
	/// The second enemy attacks the head and StopAttacks follows at once. The snake moves for 0.9 s
	/// and is frozen, and 0.5 s later the head attacks the second enemy and the objective arguments
	/// become 2 and 2 before the message.
	/// </summary>
	private IEnumerator WaitToStop()
	{
		((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();

		((TutorialGameMode)GameManager.Instance.GameMode).secondEnemy.attackableComponent.Attack(GameManager.Instance.GameMode.MainSnakeHead.damagableComponent);
		((TutorialGameMode)GameManager.Instance.GameMode).StopAttacks();
		yield return new WaitForSeconds(0.9f);

		((TutorialGameMode)GameManager.Instance.GameMode).StopSnakeMovements();

		yield return new WaitForSeconds(0.5f);

		GameManager.Instance.GameMode.MainSnakeHead.attackableComponent.Attack(((TutorialGameMode)GameManager.Instance.GameMode).secondEnemy.damagableComponent);
		GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_ENEMIES, 2, 2);

		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB14_TEXT), () => CompliteSubStep(), TutorialState.StateB);
	}
}

public class TutorialStep2Sub15 : BaseTutorialSubStep
{
	public TutorialStep2Sub15() { }

	/// <summary>
	/// Attacks come back and the objective switches to the portal text during preparation, ahead of
	/// the message.
	/// </summary>
	public override void PrepareRequirements()
	{
		((TutorialGameMode)GameManager.Instance.GameMode).RestoreAttacks();
		GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_EXIT_THROUGH_PORTAL);

		base.PrepareRequirements();
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP2_SUB15_TEXT), () => GoToPortal(), TutorialState.StateB);
	}

	/// <summary>
	/// Runs from the message callback: the portal spawns and the snake is released. The sub-step
	/// completes without waiting for the player to reach the portal, because TutorialStep2Sub16
	/// waits for the game to finish.
	/// </summary>
	private void GoToPortal()
	{
		((TutorialGameMode)GameManager.Instance.GameMode).SpawnPortal();
		((TutorialGameMode)GameManager.Instance.GameMode).RestoreSnakeMovements();

		CompliteSubStep();
	}
}

public class TutorialStep2Sub16 : BaseTutorialSubStep
{
	private EndGameplayPanel panel;

	public TutorialStep2Sub16() { }

	public override void ProcessSubStep()
	{
		// Nothing is shown until GameManager raises OnGameFinished.
		GameManager.OnGameFinished += OnGameFinished;
	}

	private void OnGameFinished()
	{
		// The step is reported complete to TutorialManager before the EndGameplayPanel check, so
		// it is recorded even when the panel is missing.
		TutorialManager.TutorialComplited(typeof(TutorialStep2));
		TutorialManager.CheckToSendTutorialEvent("tutorial_gameplay_ended");
		GameManager.OnGameFinished -= OnGameFinished;

		panel = ScreenController.Instance.GetExistPanel<EndGameplayPanel>();

		if (panel == null)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectSquadPanel panel");

			mainStep.TutorialComplited();

			return;
		}

		// Subscribes before showing the continue prompt. The button calls the panel's close
		// handler, and this sub-step completes only when the main map level has loaded.
		GameManager.OnMainMapLevelLoaded += CompliteStep;

		GetPanel().Init(panel.ContinueButton, panel.OnTuttoriaOkButtonClose, ArrowPosition.Top, TutorialState.StateA, true);
	}

	private void CompliteStep()
	{
		GameManager.OnMainMapLevelLoaded -= CompliteStep;
		CompliteSubStep();
	}
}
