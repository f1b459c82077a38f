/*
 * Keeps a player id in PlayerPrefs: the first read creates and stores a random five-digit id, and
 * later reads return the stored value.
 */
using UnityEngine;


public class PlayerIdModel
{

    protected static int playerID;

    protected static string PlayerIdKey = "PlayerID";

    public static void RefreshPlayerID()
    {
        if(PlayerPrefs.HasKey(PlayerIdKey))
        {
            playerID = PlayerPrefs.GetInt(PlayerIdKey);
        }
        else
        {
            playerID = CreateRandomID();
            PlayerPrefs.SetInt(PlayerIdKey, playerID);
        }
    }

    public static int GetPlayerID()
    {
        // Each call reads PlayerPrefs again, so an id changed there is picked up.
        RefreshPlayerID();
        return playerID;
    }

    protected static int CreateRandomID()
    {
        // The upper bound is exclusive, so ids fall in 10000 to 99998.
        return Random.Range(10000, 99999);
    }
}
