/*
 * Copies the three parts of the runtime PlayerData into this save object and writes it as
 * SlotSaveData.json under the given folder through SaveDataManager.
 */
using System;
using System.IO;

/// <summary> プレイヤーのセーブデータ </summary>
[Serializable]
public class PlayerSaveData : SaveData
{
    /// <summary> 所持カードの情報 </summary>
    public PossessionCardSaveData _possessionCardSaveData;

    /// <summary> 進捗情報の情報 </summary>
    public ProgressSaveData _progressSaveData;

    /// <summary> ステルスの情報 </summary>
    public SneakingSaveData _sneakingSaveData;

    public void SavePlayerData(System.String path, PlayerData saveData)
    {
        _possessionCardSaveData.SetSaveData(saveData._possessionCardData);
        _progressSaveData.SetSaveData(saveData._progressData);

        // A current stage id of -1 clears the live sneaking data before it is copied, so the saved
        // copy holds the cleared state.
        if (saveData._sneakingData._current_stage_id == -1)
        {
            saveData._sneakingData.ClearData();
        }

        _sneakingSaveData.SetSaveData(saveData._sneakingData);

        var SlotSaveFileName = Path.Combine(path, "SlotSaveData.json");
        SingletonMonobehaviour<SaveDataManager>.instance.Save(this, SlotSaveFileName);
    }
}
