/*
 * Persists the player profile and an in-progress game as JSON strings in PlayerPrefs under two
 * keys, keeping the loaded objects in static fields. Save writes whatever playerData holds, so
 * Load must run before any PlayerData method that saves. The game save is optional: an empty
 * stored string means none, which is what ClearGameSaveData writes.
 */
using UnityEngine;


public class SaveData:MonoBehaviour
{
    private static  string playerDataStr = "playerData";
    private static  string gameDataStr = "gameData";
  
    public static PlayerData playerData;
    
    public static GameSave gameData;
    
    #region   ------存档读取------
    public static void Load()
    {
        var data = PlayerPrefs.GetString(playerDataStr,PlayerData.DefaultData());
        playerData = new PlayerData();
        // Fields absent from the stored JSON keep the values they had after construction.
        JsonUtility.FromJsonOverwrite(data, playerData);
    }

    public static GameSave LoadGameData()
    {
        var data = PlayerPrefs.GetString(gameDataStr, string.Empty);
        if (data == string.Empty)
        {
            gameData = null;
        }
        else
        {
            gameData = new GameSave();
            JsonUtility.FromJsonOverwrite(data, gameData);
        }
        // Returns null when no game save exists, and also clears the cached gameData in that case.
        return gameData;
    }

    public static void Save()
    {
        var str = JsonUtility.ToJson(playerData);
        PlayerPrefs.SetString(playerDataStr,str);
    }

    public static void SaveGameData(GameSave _save)
    {
        gameData = _save;
        var str = JsonUtility.ToJson(gameData);
        PlayerPrefs.SetString(gameDataStr,str);
    }
    public static bool IfHasGameDataSave()
    {
        return PlayerPrefs.GetString(gameDataStr, string.Empty) != string.Empty;
    }

    public static void ClearGameSaveData()
    {
        PlayerPrefs.SetString(gameDataStr,string.Empty);
    }
    #endregion
}
