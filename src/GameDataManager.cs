/*
 * Keeps the loaded player save and user save on one singleton. Loads go through SaveDataManager
 * and wrap each result in a runtime data object, and saves hand that runtime object back to the
 * loaded save object to write. LoadPlayerData must run before SavePlayerData, AutoSave or
 * CheckPointSave, and LoadUserData must run before SaveUserData, because each save calls into the
 * stored save object.
 */
using System.IO;
using UnityEngine;

public class GameDataManager : SingletonMonobehaviour<GameDataManager>
{
    public PlayerSaveData _playerSaveData { get; private set; }
    public PlayerData _currentPlayerData { get; private set; }
    public void SavePlayerData(string path)
    {
        _playerSaveData.SavePlayerData(path, _currentPlayerData);
    }
    public void AutoSave()
    {
        string path = Path.Combine(Application.dataPath, "Save/AutoSaveData");

        _playerSaveData.SavePlayerData(path, _currentPlayerData);
    }
    public void LoadPlayerData(string path)
    {
        _playerSaveData = SingletonMonobehaviour<SaveDataManager>.instance.Load<PlayerSaveData>(Path.Combine(path, "SlotSaveData.json"));
        _currentPlayerData = new PlayerData(_playerSaveData);
    }
    public void CheckPointSave()
    {
        Sneaking_Part.SetSneakingData(false);

        AutoSave();
    }

    public UserSaveData _userSaveData { get; private set; }
    public UserData _userData { get; private set; }

    public void LoadUserData()
    {
        string user_data_path = Path.Combine(Application.dataPath, "Save");


        // With no user file yet under Save, the copy in Save/DefaultData is read instead, while
        // SaveUserData still targets the Save directory itself.
        if(!File.Exists(Path.Combine(user_data_path, "UserSaveData.json")))
        {
            user_data_path = Path.Combine(user_data_path, "DefaultData");
        }

        _userSaveData = SingletonMonobehaviour<SaveDataManager>.instance.Load<UserSaveData>(Path.Combine(user_data_path, "UserSaveData.json"));
        _userData = new UserData( _userSaveData);

    }
    public void SaveUserData()
    {
        string user_data_path = Path.Combine(Application.dataPath, "Save");

        _userSaveData.SaveData(user_data_path, _userData);
    }
}
