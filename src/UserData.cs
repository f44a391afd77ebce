/*
 * Keeps the user settings in memory while the game runs. It is built from a loaded UserSaveData,
 * exposes each value through a read-only property and changes values only through its setter
 * methods. UserSaveData.SetSaveData later reads these properties back to write the file.
 */
using static BadStateSettingsWindow_Menu;
using static SystemWindow_Menu;

/// <summary> 実行時に保持するセーブデータ </summary>
public class UserData
{
    /// <summary> コンストラクタ </summary>
    public UserData(UserSaveData userSaveData)
    {
        // Arrays are taken by reference, so the setters below change the same arrays held by the
        // UserSaveData passed in.
        _already_lose_stage   = userSaveData._already_lose_stage;
        _volume               = userSaveData._volume;
        _window_size_index    = userSaveData._window_size_index;
        _is_fullscreen        = userSaveData._is_fullscreen;
        _save_slot_cash       = userSaveData._save_slot_cash;
        _is_talk_skip         = userSaveData._is_talk_skip;
        _limit_bad_state_level = userSaveData._limit_bad_state_level;
        _debug_code           = userSaveData._debug_code;
        _languageType         = userSaveData._languageType;
    }

    /// <summary> 負けているかのリスト </summary>  
    public bool[] _already_lose_stage { get; private set; }

    /// <summary> 音量の設定 </summary>
    public int[] _volume { get; private set; }

    /// <summary> ウィンドウサイズの設定を参照インデックス </summary>
    public int _window_size_index { get; private set; }

    /// <summary> フルスクリーンかどうか </summary>
    public bool _is_fullscreen { get; private set; }

    /// <summary> 会話スキップかどうか </summary>
    public bool _is_talk_skip { get; private set; }

    /// <summary> 制限状態異常度</summary>
    public int[] _limit_bad_state_level { get; private set; }

    /// <summary> セーブスロットのキャッシュ保持領域 </summary>
    public int _save_slot_cash { get; private set; }

    /// <summary> 選択している言語タイプ </summary>
    public LanguageManager.eLanguageType _languageType { get; private set; }

    /// <summary> デバッグ用入力コード </summary>
    public string _debug_code { get; private set; }

    public void SetAlreadyLose(int stage_id)
    {
        // Stage ids at or beyond the array length are ignored; the array never grows.
        if (stage_id < _already_lose_stage.Length)
            _already_lose_stage[stage_id] = true;
    }

    public void SetVolume(int volume, eSystemButtonType buttonType)
    {
        // The button type's enum value is used as the array index. An enum value past the end of
        // _volume leaves the settings unchanged.
        int index = (int)buttonType;
        if (index < _volume.Length)
            _volume[index] = volume;
    }

    public void SetWindowSize(int window_size_index) 
    {
        _window_size_index = window_size_index;
    }

    public void SetFullScreen(bool is_fullscreen)
    { 
        _is_fullscreen = is_fullscreen; 
    }

    public void SetSaveSlotCash(int cash_index)
    {
        _save_slot_cash = cash_index;
    }

    public void SetTalkSkip(bool is_skip)
    {
        _is_talk_skip = is_skip;
    }

    public void SetLimitBadStateLevel(int level, eLimitBadStateType eLimitBadStateType)
    {
        // Uses the same upper-bound check as SetVolume, indexed by the enum value of the bad-state
        // type.
        var index = (int)eLimitBadStateType;
        if (index < _limit_bad_state_level.Length)
            _limit_bad_state_level[index] = level;
    }

    public void SetLanguage(LanguageManager.eLanguageType languageType)
    {
        _languageType = languageType;
    }
}
