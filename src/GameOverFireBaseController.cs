/*
 * Uploads one finished game's stats to Firebase under a per-player node. The game's fields are
 * nested under a key built from its gameId, beside device and region fields for the player, and
 * the whole dictionary is handed to a FirebaseQueue as an update.
 */
using System.Collections.Generic;
using System.Globalization;
using SimpleFirebaseUnity;
using UnityEngine;

public class GameOverFireBaseController {
    public static void UploadScore(MonoBehaviour target)
    {
        Firebase firebase = Firebase.CreateNew(FirebaseModel.URL, FirebaseModel.SECRET);
        // The path is OpenBeta1, then PlayerID- plus the player id, so the games of one player
        // share a node, each under its own Game- key.
        Firebase baseChild = firebase.Child("OpenBeta1", true).Child("PlayerID-" + PlayerIdModel.GetPlayerID(), false);


        Dictionary<string, object> rootData = new Dictionary<string, object>();

        // Game data
        var gameData = new Dictionary<string, object>();
        gameData.Add("GameVersion", Application.version);
        gameData.Add("Level Value", GameModel.gameSession.level);
        gameData.Add("Level Color", ColorsModel.GetRawColorByLevel(GameModel.gameSession.level));
        gameData.Add("Score", GameModel.gameSession.score);
        gameData.Add("MaxCombo", GameModel.gameSession.maxCombo);
        gameData.Add("Average FPS", FpsController.GetInstance().GetAverageFPS());
        // Records local wall-clock time; the time zone entry holds the daylight-saving zone name.
        gameData.Add("Time completed", System.DateTime.Now);
        gameData.Add("Time zone", System.TimeZone.CurrentTimeZone.DaylightName);

        string gameKey = "Game-" + GameModel.gameSession.gameId.ToString();



        rootData.Add(gameKey, gameData);

        rootData.Add("Device Name", SystemInfo.deviceName);
        rootData.Add("Device Type", SystemInfo.deviceType);
        rootData.Add("Device Model", SystemInfo.deviceModel);
        rootData.Add("Device OS", SystemInfo.operatingSystem);
        rootData.Add("Region", RegionInfo.CurrentRegion);

        FirebaseQueue queue = new FirebaseQueue();
        queue.AddQueueUpdate(baseChild, rootData);
    }
}
