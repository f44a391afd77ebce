/// <summary>
/// プレイヤーの状態を解析し、メッセージに適した形に整えて渡す
/// </summary>
public class PlayerStateMessage
{
    /// <summary>
    /// Both getters return default, which is null for string, so callers receive null.
    /// </summary>
    public string GetPlayerTalkMessage()
    {
        return default;
    }

    public string GetPlayerSystemMessage()
    {
        return default;
    }



}
