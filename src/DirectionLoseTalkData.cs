/// <summary>
/// 敵にやられた時の会話の演出に必要なデータ
/// </summary>
public class DirectionLoseTalkData : DirectionPlayDataBase
{
    /// <summary>
    /// Talk lines and a name for each, kept as two separate arrays.
    /// </summary>
    public string[] _messages;
    public string[] _names;

    /// <summary>
    /// Optional action for whatever plays this talk; null when not given.
    /// </summary>
    public System.Action _callback;

    /// <summary>
    /// The callback parameter defaults to null, so talks can be queued without one.
    /// </summary>
    public DirectionLoseTalkData(string[] messages, string[] names, int directionType, System.Action callback = null) : base(directionType)
    {
        _messages = messages;
        _names = names;
        _callback = callback;
    }
}
