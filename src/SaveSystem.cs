/*
 * Stores GameManager's counters as JSON in player.fun under Application.persistentDataPath,
 * overwriting the file on each save. LoadPlayer returns null when the file is missing or its
 * content fails JSON parsing, and the caller then keeps its current values.
 */
using System.IO;
using UnityEngine;

public static class SaveSystem
{
    public static void SavePlayer(GameManager gameManager)
    {
        string path = Application.persistentDataPath + "/player.fun";

        PlayerData data = new PlayerData(gameManager);

        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    public static PlayerData LoadPlayer()
    {
        string path = Application.persistentDataPath + "/player.fun";
        if (File.Exists(path))
        {
            try
            {
                // JsonUtility.FromJson throws ArgumentException for malformed JSON, and the catch
                // below turns that into a null result.
                return JsonUtility.FromJson<PlayerData>(File.ReadAllText(path));
            }
            catch (System.ArgumentException)
            {
                Debug.Log("file not valid");
                return null;
            }
        }
        else
        {
            Debug.Log("file not found");
            return null;
        }
    }
}
