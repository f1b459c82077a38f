/*
 * Records a history of game-flow, board and slide events and applies each event's side effects for
 * the current game mode. Every public On* method switches on GameManager.GetGameMode(). In
 * GAME_MODE_1 it updates the session combo, score or slide charge and refreshes the matching UI
 * controller, and in GAME_MODE_2 it only records. It then appends its ActionEnum to the shared
 * static list. ClearActions must run before GetLastAction, because it seeds the list with
 * ActionEnum.NULL so a last entry exists.
 */
using System.Collections.Generic;
using UnityEngine;


public class ActionManager
{
	/// <summary>
	/// Ordered event history, oldest first; ClearActions replaces the whole list rather than
	/// emptying it.
	/// </summary>
	protected static List<ActionEnum> actionsList = new List<ActionEnum>();

	public static void ClearActions()
	{
		actionsList = new List<ActionEnum>();
		// The NULL sentinel keeps GetLastAction from indexing an empty list right after a reset.
		RegisterAction(ActionEnum.NULL);
	}

	protected static void RegisterAction(ActionEnum value)
	{
		actionsList.Add(value);
	}

	protected static ActionEnum GetLastAction()
	{
		// Reads the newest entry; on a list never seeded by ClearActions, Count - 1 is -1 and the
		// indexer throws ArgumentOutOfRangeException.
		return actionsList[actionsList.Count - 1];
	}
					
	#region - Comands


	#region - GAMEFLOW

	public static void OnPreGame()
	{
		switch(GameManager.GetGameMode())
		{
			case GameMode.GAME_MODE_1:
		break;
			case GameMode.GAME_MODE_2:
		break;
		}


		RegisterAction(ActionEnum.PREGAME_STARTED);
	}

	public static void OnGameStarted()
	{
		switch(GameManager.GetGameMode())
		{
			case GameMode.GAME_MODE_1:
		break;
			case GameMode.GAME_MODE_2:
		break;
		}
		
		RegisterAction(ActionEnum.GAME_STARTED);
	}

	public static void OnGameOver()
	{
		RegisterAction(ActionEnum.GAME_OVER);
	}

	#endregion - GAMEFLOW


	#region - BOARD

	public static void OnBlockFill()
	{
		switch(GameManager.GetGameMode())
		{
			case GameMode.GAME_MODE_1:
				// If we are playing, means the fill was not by combo or slide, so the combo is resetted
				if(GameStateManager.currentState == GameState.PLAYING)
				{
					GameModel.gameSession.ResetCombo();
					ComboTextController.GetInstance().UpdateCombo();
				}
				
				break;

			case GameMode.GAME_MODE_2:

				break;
		}
		

		RegisterAction(ActionEnum.BLOCK_FILL);
	}

	public static void OnBlockLevelUp(int levelsAquired)
	{
		switch(GameManager.GetGameMode())
		{
			case GameMode.GAME_MODE_1:

					// ------- Combo Calculation -------------
					// chargerAquired = levelsAcquired
					// if levelsAcquired > 1
					// 		chargerAquired *= 2
					// chargerAquired += GetComboLevel
					int comboIncrementation = levelsAquired;

					if(comboIncrementation > 1)
					{
						comboIncrementation *= 2;
					}

					comboIncrementation += GameModel.gameSession.GetCombo();

					// The charge amount has already read the old combo, so a new level never
					// counts toward its own charge; e.g. one level at combo 3 gives 1 + 3 = 4
					// charge, two levels give 2 * 2 + 3 = 7, and the combo then becomes 4.
					GameModel.gameSession.IncreaseCombo(1);
					ComboTextController.GetInstance().UpdateCombo();
					//--------------------------------------

					SlideModel.IncreaseCharge(comboIncrementation);
					SlideChargerUIController.GetInstance().UpdateCharger();
					
				break;

			case GameMode.GAME_MODE_2:

				break;
		}

		RegisterAction(ActionEnum.BLOCK_LEVEL_UP);
	}

	public static void OnBlockErased(BlockData data)
	{
		switch(GameManager.GetGameMode())
		{
			case GameMode.GAME_MODE_1:
					// Score grows by the erased block's level, so erasing a level-5 block adds 5.
					GameModel.gameSession.IncreaseScore(data.level);
					ScoreTextController.GetInstance().UpdateScore();
				break;

			case GameMode.GAME_MODE_2:

				break;
		}

		RegisterAction(ActionEnum.BLOCK_ERASED);
	}

	#endregion - BOARD

	#region - SLIDE

	public static void OnSlideStarted()
	{
		switch(GameManager.GetGameMode())
		{
			case GameMode.GAME_MODE_1:
		break;
			case GameMode.GAME_MODE_2:
		break;
		}
		
		RegisterAction(ActionEnum.SLIDE_STARTED);
	}

	public static void OnSlideFinished()
	{
		switch(GameManager.GetGameMode())
		{
			case GameMode.GAME_MODE_1:
			
				// Finishing a slide ends the combo chain and spends the charge, and each UI
				// controller is refreshed after its model changes.
				GameModel.gameSession.ResetCombo();
				ComboTextController.GetInstance().UpdateCombo();
				SlideModel.UseCharge();
				SlideChargerUIController.GetInstance().UpdateCharger();

				break;

			case GameMode.GAME_MODE_2:
				break;
		}
		
		RegisterAction(ActionEnum.SLIDE_FINISHED);
	}

	#endregion - SLIDE
	#endregion - Comands

	protected const int FILLS_REQUIRED_FOR_SLIDE_GM1 = 8;
}
