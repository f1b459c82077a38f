/*
 * Persists the current GameModel.gameSession to a single binary file under
 * Application.persistentDataPath, wrapped in PlayerData for BinaryFormatter. SaveGame overwrites
 * the file, and LoadGame reads it back into GameModel.gameSession and reports whether a file
 * existed. DeleteSavedGame removes the file. The RSA helpers encode strings but are not part of
 * the save and load path.
 */
using System.IO;
using UnityEngine;

using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System;

public class StorageManager
{
    protected const string PLAYER_DATA_FILE_NAME = "PlayerData";
	protected const string PLAYER_DATA_FILE_EXTENSION = ".gd";
    protected static string FULL_PATH = Application.persistentDataPath + "/" + PLAYER_DATA_FILE_NAME + PLAYER_DATA_FILE_EXTENSION;

    public static void SaveGame()
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // File.Create truncates any earlier save, so the file only ever holds the latest session.
        FileStream file = File.Create(FULL_PATH);

        PlayerData data = new PlayerData();
        data.gameSessionData = GameModel.gameSession;

        formatter.Serialize(file, data);
        file.Close();
    }

    public static bool LoadGame()
    {
        // Returns false only when no file exists; a corrupt or incompatible file makes Deserialize
        // throw instead.
        if (File.Exists(FULL_PATH))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using FileStream file = File.Open(FULL_PATH, FileMode.Open);
            PlayerData data = (PlayerData) formatter.Deserialize(file);
            // Replaces the session object wholesale, so references to the previous session held
            // elsewhere no longer match GameModel.
            GameModel.gameSession = data.gameSessionData;
            file.Close();
			return true;
        }
		else
			return false;
    }

    public static void DeleteSavedGame()
    {
        if (File.Exists(FULL_PATH))
        {
            File.Delete(FULL_PATH);
        }
    }

    #region Encryption Logic

    private static string RSAEncrypt(string value)
    {
        var data = System.Text.Encoding.Unicode.GetBytes(value);
        using (var rsa = new RSACryptoServiceProvider())
        {
            // false selects PKCS#1 v1.5 padding; input length is limited by the provider's key
            // size, and UTF-16 spends two bytes per character.
            var encrypted = rsa.Encrypt(data, false);
            return Convert.ToBase64String(encrypted);
        }
    }

    private static string RSADecrypt(string value)
    {
        var data = Convert.FromBase64String(value);
        using (var rsa = new RSACryptoServiceProvider())
        {
            var decrypted = rsa.Decrypt(data, false);
            return System.Text.Encoding.Unicode.GetString(decrypted);
        }
    }

    #endregion - Encryption Logic
}
