/// <summary>
/// 会話パートの追加引数データ
/// </summary>
public class TalkPartOpenData : PartOpenData
{
    /// <summary>
    /// When changeTalkSneakingData is given, Talk_Part ignores both ids, takes the talk id from
    /// that data and returns to the sneaking part afterwards unless it is marked finished.
    /// </summary>
    public TalkPartOpenData(int prepare_button_id, int background_id, TalkEventManager.ChangeTalkSneakingData changeTalkSneakingData = null)
    {
        _prepare_button_id = prepare_button_id;
        _background_id = background_id;
        _changeTalkSneakingData = changeTalkSneakingData;
    }

    public int _prepare_button_id { get; private set; }
    public int _background_id { get; private set; }
    public TalkEventManager.ChangeTalkSneakingData _changeTalkSneakingData { get; private set; }
}
