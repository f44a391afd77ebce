/// <summary>
/// その他の演出のプレイヤー
/// </summary>
public class DirectionOtherPlayer : DirectionPlayerBase
{
    public DirectionOtherPlayer(ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed)
                        : base(possibleOperateType, directionPlaySpeed)
    {
    }

    /// <summary>
    /// 演出を再生
    /// </summary>
    public override void Play(DirectionPlayDataBase directionPlayData)
    {
        // Callers must pass a DirectionOtherData; with any other type the as-cast gives null and
        // the next line throws.
        DirectionOtherData directionOtherData = directionPlayData as DirectionOtherData;

        // A null callback is skipped. Because IsPlay is always false, playback counts as finished
        // as soon as this returns.
        directionOtherData._callback?.Invoke();
    }

    public override void PlayNext()
    {
    }

    /// <summary>
    /// 演出の再生中か
    /// </summary>
    public override bool IsPlay() { return false; }
}
