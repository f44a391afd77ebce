/*
 * Serializable form of the user settings. SaveData first copies every value from a UserData
 * through SetSaveData, then hands this object to SaveDataManager to write as UserSaveData.json
 * inside the given folder.
 */
using System;
using System.IO;
using static BadStateSettingsWindow_Menu;
using static SystemWindow_Menu;

/// <summary> ユーザーのセーブデータ </summary>
[Serializable]
public class UserSaveData : SaveData
{
    /// <summary> 負けているかのリスト </summary>
    public bool[] _already_lose_stage;

    /// <summary> 音量の設定 </summary>
    public int[] _volume;

    /// <summary> ウィンドウサイズ </summary>
    public int _window_size_index;

    /// <summary> フルスクリーン設定 </summary>
    public bool _is_fullscreen;

    /// <summary> セーブスロットのキャッシュ </summary>
    public int _save_slot_cash;

    /// <summary> 会話スキップするかどうか </summary>
    public bool _is_talk_skip;

    /// <summary> 制限状態異常度 </summary>
    public int[] _limit_bad_state_level;

    /// <summary> 現在使用している言語 </summary>
    public LanguageManager.eLanguageType _languageType;

    /// <summary> デバッグ用の入力コード</summary>
    public string _debug_code;

    public void SetSaveData(UserData userData) 
    {
        // Arrays are assigned by reference, so this object and the UserData share them after this
        // call.
        _already_lose_stage   = userData._already_lose_stage;
        _volume               = userData._volume;
        _window_size_index    = userData._window_size_index;
        _is_fullscreen        = userData._is_fullscreen;
        _save_slot_cash       = userData._save_slot_cash;
        _debug_code           = userData._debug_code;
        _is_talk_skip         = userData._is_talk_skip;
        _limit_bad_state_level = userData._limit_bad_state_level;
        _languageType         = userData._languageType;
    }

    public void SaveData(String path, UserData userData)
    {
        // The copy has to come before Save; otherwise the file would hold the values from the
        // previous copy or load.
        SetSaveData(userData);
        var path2 = Path.Combine(path, "UserSaveData.json");
        SingletonMonobehaviour<SaveDataManager>.instance.Save(this, path2);
    }
}
