using System;
using static DifficultWindow_Menu;
using static ProgressData;

/// <summary> 進行のセーブデータ </summary>
[Serializable]
public class ProgressSaveData : SaveData
{
    /// <summary> 章ID </summary>
    public int _chapter = 1;

    /// <summary> イベントの進捗ID </summary>
    public int _event_progress;

    /// <summary> 場所ID </summary>
    public int _place;

    /// <summary> プレイ時間 </summary>
    public int _play_time;

    /// <summary> 難易度 </summary>
    public int _difficulty;

    /// <summary> カスタム難易度の設定情報 </summary>
    public ChangeDifficultySettingsClass _customDifficultyData;

    /// <summary> 設定した難易度の設定情報 </summary>
    public ChangeDifficultySettingsClass _settingDifficultyData;

    public void SetSaveData(ProgressData progressData)
    {
        _chapter = progressData._chapter;
        _event_progress = progressData._event_progress;
        // Stored as the enum's integer value, so reordering that enum changes how older files
        // read.
        _place = (int)progressData._placeType;
        // The explicit cast narrows play time to an int.
        _play_time = (int)progressData._play_time;
        _difficulty = progressData._difficulty;
        _customDifficultyData = progressData._customDifficultyData;
        _settingDifficultyData = progressData._difficultyData;
    }
}
