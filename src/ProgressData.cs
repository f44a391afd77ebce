/// <summary>
/// ゲームの進行度に関する情報を保存するデータ
/// </summary>
public class ProgressData
{
    /// <summary>
    /// 現在居る場所の種類
    /// </summary>
    public enum ePlaceType
    {
        VILLAGE = 0,//村
        MAGIC_TOWN,//魔法の町
        EMPIRE,//帝国
        /// <summary>
        /// MAX follows the last place, so its value equals the number of places, 3.
        /// </summary>
        MAX
    };

    /// <summary>
    /// Copies each progress field straight from the save record; no field is validated or
    /// defaulted.
    /// </summary>
    public ProgressData(ProgressSaveData progressSaveData)
    {
        _chapter = progressSaveData._chapter;

        _event_progress = progressSaveData._event_progress;

        // The saved int maps onto ePlaceType by value; for example 1 becomes MAGIC_TOWN.
        _placeType = (ePlaceType)progressSaveData._place;

        _play_time = progressSaveData._play_time;

        _difficultyData = progressSaveData._settingDifficultyData;

        _customDifficultyData = progressSaveData._customDifficultyData;

        _difficulty = progressSaveData._difficulty;
    }

    public int _chapter { get; private set; }

    public int _event_progress { get; private set; }

    public ePlaceType _placeType { get; private set; }

    /// <summary> プレイ時間 </summary>
    public float _play_time { get; private set; }

    public int _difficulty { get; private set; }

    public DifficultWindow_Menu.ChangeDifficultySettingsClass _difficultyData { get; private set; }

    public DifficultWindow_Menu.ChangeDifficultySettingsClass _customDifficultyData{ get; private set; }

    /// <summary>
    /// 進行度をセットする
    /// </summary>
    /// <param name="chapter">チャプター数</param>
    public void SetChapter(int chapter)
    {
        _chapter = chapter;
    }

    /// <summary>
    /// 現在のチャプター数の進行度をセットします。
    /// </summary>
    /// <param name="event_progress">通ったイベント数</param>
    public void SetEventProgress(int event_progress)
    {
        _event_progress = event_progress;
    }

    /// <summary>
    /// ゲーム中の場所を切り替えます。
    /// </summary>
    /// <param name="placeType">現在居る場所の種類</param>
    public void SetPlaceProgress(ePlaceType placeType)
    {
        _placeType = placeType;
    }

    /// <summary>
    /// プレイ時間を追加します。
    /// </summary>
    public void AddPlayTime()
    {
        // Adds the time since the previous frame, so calling this once per frame makes _play_time
        // accumulate elapsed seconds; calling it more or less often skews the total.
        _play_time += UnityEngine.Time.deltaTime;
    }

    public void SetDifficulty(DifficultWindow_Menu.eDifficultyType difficultyType, DifficultWindow_Menu.ChangeDifficultySettingsClass settingData, DifficultWindow_Menu.ChangeDifficultySettingsClass customDifficultyData)
    {
        // The difficulty is kept as the enum's int value, matching the int restored from save data
        // in the constructor.
        _difficulty = (int)difficultyType;
        // A null settings object keeps the data already held, so callers can change only the
        // difficulty type by passing null for either or both.
        if(settingData != null)
        {
            _difficultyData = settingData;
        }
        if(customDifficultyData != null)
        {
            _customDifficultyData = customDifficultyData;
        }
    }
}
