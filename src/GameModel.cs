/*
 * Keeps one shared game session behind a static property that creates it lazily. UpdateSession
 * refreshes that session's board blocks, pipeline blocks and slide charge from the controllers
 * that own them.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameModel
{

    protected static GameSessionData _currentSession;

	public static GameBuild gameBuild = GameBuild.Release;
	
    public static void ResetSession()
    {
        _currentSession = new GameSessionData();
    }

    public static GameSessionData gameSession
    {
        get 
        {
            // The getter never returns null: on first read, or after null was assigned, a fresh
            // session is created and kept.
            if (_currentSession == null)
                ResetSession();
            
            return _currentSession; 
        }
        set 
        {
            _currentSession = value; 
        }
    }

    public static void UpdateSession()
    {
        // new List copies the board list itself, so later additions or removals on the board leave
        // this snapshot alone; the pipeline list is stored exactly as returned.
        gameSession.blocksList = new List<BlockData>(GameBoardController.GetInstance().GetBoardDataList());
        gameSession.pipelineList = PipeLineController.GetDataList();
        gameSession.slideCharge = SlideModel.chargeValue;
    }
}
