/*
 * Drives the scene's game loop through one MonoBehaviour whose Awake stores itself in a static
 * instance. The static StartGame, GameOver, RestartStatic and GetGameMode all rely on that
 * instance. Start picks the entry path by build type. PreGame resets state, then restores a saved
 * session or builds a fresh board before ActionManager records PREGAME_STARTED. GameOver uploads
 * stats in Testing and Release builds, shows the game-over dialog and deletes the save, while
 * RestartStatic saves a reset session and reloads the active scene so the cycle starts again.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityAnalytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    
    public GameMode gameMode;
    protected static GameManager instance = null;

    public GameObject GameOverDialog;
    public GameObject BetaDialog;

    public static bool IsFirstStart;
    
    public void Awake()
    {
        instance = this;
        // Caps the frame rate at 30, set in Awake so it is in place before any Start runs.
        Application.targetFrameRate = 30;
    }

    // Use this for initialization
    public void Start()
    {
        switch (GameModel.gameBuild)
        {
            case GameBuild.Debug:
                PreGame();
                break;
            case GameBuild.Testing:
                PreGame();
                break;
            case GameBuild.Release:
                // Release builds do not call PreGame here; they show the beta dialog immediately
                // instead.
                BetaDialog.GetComponent<AnimatingDialogController>().ShowImmediately();
                break;
        }
    }

    public void Pause()
    {
        GameStateManager.ChangeState(GameState.PAUSE);
    }
    public void Resume()
    {
        GameStateManager.ChangeState(GameState.PLAYING);
    }

    public void Restart()
    {
        RestartStatic();
    }

    #region - Firebase

    

    public void FireBaseCommand()
    {
        GameOverFireBaseController.UploadScore(instance);
    }

    #endregion - Firebase

    public void PreGame(float delay = 0)
    {
        // The coroutine is started by name, so the string must match PreGameCoroutine; the delay
        // is in milliseconds.
        StartCoroutine("PreGameCoroutine", delay);
    }

    protected IEnumerator PreGameCoroutine(float delay)
    {
        // Converts milliseconds to seconds, e.g. 500 waits 0.5 scaled seconds.
        yield return new WaitForSeconds(delay / 1000.0f);

        GameStateManager.ChangeState(GameState.PREGAME);
        ActionManager.ClearActions();
        GameModel.ResetSession();

		SlideModel.ResetCharge();
		BlockGenerationModel.SPAWN_OBSTACLE_PERCENT_CHANCE = 0;
		// The rainbow chance is tied to the obstacle chance, so with 0 set above it comes out as
		// 5.
		BlockGenerationModel.SPAWN_RAINBOW_PERCENT_CHANCE = BlockGenerationModel.SPAWN_OBSTACLE_PERCENT_CHANCE + 5;
				
		// LoadGame replaces GameModel.gameSession when a save file exists, overriding the session
		// reset above.
		bool gameLoaded = StorageManager.LoadGame();

		// A save that holds an empty session is treated like no save and starts a fresh board.
		if (gameLoaded && !GameModel.gameSession.IsEmpty()) 
		{
            PipeLineController.LoadSavedData(GameModel.gameSession.pipelineList);
            SlideModel.chargeValue = GameModel.gameSession.slideCharge;
            SlideChargerUIController.GetInstance().UpdateCharger();
			instance.StartCoroutine(GameBoardController.GetInstance().LoadGameBoardDataCoroutine());
		}
        else
        {
            PipeLineController.CreateInitialElements();
            IsFirstStart = true;
            SlideChargerUIController.GetInstance().UpdateCharger();
            instance.StartCoroutine(GameBoardController.GetInstance().FillInitialBlocksCoroutine());
        }

        ScoreTextController.GetInstance().UpdateScore();
        ComboTextController.GetInstance().UpdateCombo();

        ActionManager.OnPreGame();
    }

    public static void StartGame()
    {
        GameStateManager.ChangeState(GameState.PLAYING);
        ActionManager.OnGameStarted();
    }

    public static void GameOver()
    {
        GameStateManager.ChangeState(GameState.GAME_OVER);
        // Debug builds skip both the score upload and analytics.
        if (GameModel.gameBuild == GameBuild.Testing || GameModel.gameBuild == GameBuild.Release)
        {
            GameOverFireBaseController.UploadScore(instance);
            UnityAnalyticsController.SendData();
        }


        instance.GameOverDialog.GetComponent<GameOverDialogController>().UpdateUI();
        instance.GameOverDialog.GetComponent<AnimatingDialogController>().Show();
		// Deleting the save means the next PreGame finds no file and builds a fresh board.
		StorageManager.DeleteSavedGame();
        ActionManager.OnGameOver();
    }

    public static void RestartStatic()
    {
        GameModel.ResetSession();
        SlideModel.UseCharge();
		// Writes the reset session to disk so the reloaded scene's PreGame loads that back instead
		// of the finished game.
		StorageManager.SaveGame();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public static GameMode GetGameMode()
    {
        // Needs a GameManager to have run Awake; while instance is still null this throws
        // NullReferenceException.
        return instance.gameMode;
    }
}
