/*
 * Sends one Unity Analytics custom event that sums up the current session: app version, level,
 * score, max combo, average frame rate and the local time of completion.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Collections.Generic;

namespace UnityAnalytics
{
    public class UnityAnalyticsController
    {
       
        

        public static void SendData()
        {
            Dictionary<string, object> analyticsData = new Dictionary<string,object>();
            analyticsData.Add("Game Version", Application.version);
            // Reading gameSession creates a session if none exists, so these reads never meet
            // null.
            analyticsData.Add("Level", GameModel.gameSession.level);
            analyticsData.Add("Score", GameModel.gameSession.score);
            analyticsData.Add("MaxCombo", GameModel.gameSession.maxCombo);


            analyticsData.Add("Average FPS", FpsController.GetInstance().GetAverageFPS());
            // DateTime.Now is local machine time, not UTC.
            analyticsData.Add("Time completed", DateTime.Now);          

            Analytics.CustomEvent("GameSessionData", analyticsData);
        }

    }
}
