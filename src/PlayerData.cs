/// <summary>
/// ゲーム中に使用していくプレイヤーに関するデータを保持しているクラス
/// </summary>
public class PlayerData
{
    /// <summary>
    /// Builds all three sub-data objects from one save record; playerSaveData and its card and
    /// progress save data must be non-null, because their fields are read directly.
    /// </summary>
    public PlayerData(PlayerSaveData playerSaveData)
    {
        SetPlayerData(playerSaveData);
    }

    /// <summary> 所有カードデータです。 </summary>
    public PossessionCardData _possessionCardData { get; private set; }
    /// <summary>
    /// 現在のゲームの進行度を管理するクラス
    /// </summary>
    public ProgressData _progressData { get; private set; }

    /// <summary> スニーキング中に使用するデータを管理するクラス </summary>
    public SneakingData _sneakingData { get; private set; }

    /// <summary>
    /// プリイヤーのデータをセットアップします
    /// </summary>
    /// <param name="playerSaveData"></param>
    private void SetPlayerData(PlayerSaveData playerSaveData)
    {
        //所持カードデータを初期設定
        _possessionCardData = new PossessionCardData(playerSaveData._possessionCardSaveData);

        //ゲームの進行度を初期設定
        _progressData = new ProgressData(playerSaveData._progressSaveData);

        //スニーキング中のデータを初期化
        //セーブデータに保存されていなかったら空のデータで初期化
        if (playerSaveData._sneakingSaveData == null)
        {
            // A missing sneaking save still yields a SneakingData object, so _sneakingData is
            // never null after construction and callers such as Tutorial_Part can call ClearData
            // on it without a check.
            _sneakingData = new SneakingData(null);
        }
        else
        {
            //セーブデータにスニーキングデータが保存されていたらセットしておいたデータで初期化する
            _sneakingData = new SneakingData(playerSaveData._sneakingSaveData);
        }
    }
}
