/*
 * Abstract base for the direction players. It holds the shared tween sequence, the speed settings,
 * and the operation type each player allows while it runs. Subclasses supply Play, IsPlay and
 * PlayNext. Terminate kills _sequence with completion when one has been created; for players that
 * never assign it, Terminate does nothing.
 */
using DG.Tweening;

// 演出のプレイヤーのベース
public abstract class DirectionPlayerBase
{
    // 演出全体で使用するシーケンス
    protected Sequence _sequence;

    /// <summary>
    /// Speed settings; each subclass reads its own field and uses it to scale its durations.
    /// </summary>
    protected DirectionPlaySpeed _directionPlaySpeed;

    /// <summary>
    /// Kind of input a player allows during its direction, fixed at construction.
    /// </summary>
    public enum ePossibleOperateType
    {
        ALL,            // すべての操作が可能
        CHANGE_SELECT,  // 選択切り替えだけ可能
        NEXT_DIRECTION, // 次の演出を行う
        NONE,
        MAX
    }

    public DirectionPlayerBase(ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed)
    {
        _possibleOperateType = possibleOperateType;
        _directionPlaySpeed = directionPlaySpeed;
    }

    /// <summary>
    /// Set only through the constructor or a subclass.
    /// </summary>
    public ePossibleOperateType _possibleOperateType { get; protected set; }

    /// <summary>
    /// 終了処理を行う
    /// </summary>
    public virtual void Terminate() { _sequence?.Kill(true); }

    /// <summary>
    /// 演出がプレイ中及び再生する命令をだしたか
    /// </summary>
    public abstract bool IsPlay();

    /// <summary>
    /// 演出を再生する
    /// </summary>
    public abstract void Play(DirectionPlayDataBase directionPlayData);

    /// <summary>
    /// 次のレベルの演出を再生させる
    /// </summary>
    public abstract void PlayNext();
}
