/*
 * Runs queued direction steps one after another for a singleton controller. Callers queue data and
 * call Execute repeatedly. While a step plays, Execute only forwards decision input to it.
 * Otherwise it takes data off the front of the queue, hands each item to the player indexed by its
 * direction type, and keeps going until one reports it is still playing. IsOperate lets other code
 * ask whether an action is allowed during the current step.
 */
using System.Collections.Generic;
using UnityEngine;

public class DirectionPlayControllerBase<T> : SingletonMonobehaviour<T> where T : MonoBehaviour
{
    /// <summary>
    /// これから再生する演出のデータ
    /// </summary>
    protected List<DirectionPlayDataBase> _directionPlayData = new List<DirectionPlayDataBase>();

    /// <summary>
    /// 再生している演出プレイヤーの情報
    /// </summary>
    protected DirectionPlayerBase _currentDirection;

    /// <summary>
    /// 演出プレイヤーの情報
    /// </summary>
    protected DirectionPlayerBase[] _directionPlayers;

    /// <summary>
    /// 演出速度のデータ
    /// </summary>
    protected DirectionPlaySpeed _directionPlaySpeed;

    /// <summary>
    /// 高速で再生するか
    /// </summary>
    public bool _is_speed_up;


    /// <summary>
    /// 演出のデータを追加する
    /// </summary>
    /// <param name="directionPlayData"></param>
    public void AddDirectionPlayData(DirectionPlayDataBase directionPlayData)
    {
        _directionPlayData.Add(directionPlayData);
    }

    public void AddDirectionPlayData(List<DirectionPlayDataBase> directionPlayDatas)
    {
        _directionPlayData.AddRange(directionPlayDatas);
    }

    /// <summary>
    /// 演出が残っているか判定
    /// </summary>
    /// <returns></returns>
    public bool ExistDirection()
    {
        // True while data is queued or the current step is still playing; a finished step with an
        // empty queue gives false.
        return _directionPlayData.Count > 0 || (_currentDirection != null && _currentDirection.IsPlay());
    }

    /// <summary>
    /// 演出処理中に操作できるかを判定する
    /// </summary>
    /// <param name="possibleOperateType">操作によって起こることのタイプ</param>
    /// <returns></returns>
    public bool IsOperate(DirectionPlayerBase.ePossibleOperateType possibleOperateType)
    {
        if (_currentDirection == null) return true;
        if (!_currentDirection.IsPlay()) return true;
        // An operation passes when its type's value is at least the playing step's value; with no
        // step, or with a finished one, every operation passes.
        return _currentDirection._possibleOperateType <= possibleOperateType;
    }


    /// <summary>
    /// 演出処理の制御
    /// </summary>
    public void Execute()
    {
        // 現在の演出が再生中だった場合は、入力を受け付けてタイプに応じた演出処理をする
        if (_currentDirection != null && _currentDirection.IsPlay())
        {
            // && binds tighter than ||, so DECISION always counts while CANCEL counts only during
            // the SNEAKING part.
            if (SingletonMonobehaviour<MenuInput>.instance.CheckPressButton(MenuInput.eKeyType.DECISION)
                || SingletonMonobehaviour<MenuInput>.instance.CheckPressButton(MenuInput.eKeyType.CANCEL) && SingletonMonobehaviour<PartController>.instance.GetPart() == PartController.ePartType.SNEAKING)
            {
                // PlayNext is called only if the playing step allows NEXT_DIRECTION.
                if (IsOperate(DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION))
                {
                    _currentDirection.PlayNext();
                }
            }
            // Returning here means a playing step holds back the queue even when no key was
            // pressed.
            return;
        }

        // 現在再生している演出ではない場合、新たに演出を再生する準備を始める
        while (true)
        {
            // これから再生する演出がなかったら演出終了
            if (!ExistDirection())
            {
                // Clearing the current step makes IsOperate allow every operation once nothing is
                // left.
                _currentDirection = null;
                break;
            }

            // Steps whose IsPlay is already false after Play are passed over in the same call, so
            // several instant steps can run within one Execute.
            PlayDirection(_directionPlayData[0]);
            _directionPlayData.RemoveAt(0);

            // 再生中なら終了
            if (_currentDirection.IsPlay()) break;
        }
    }

    /// <summary>
    /// 演出再生
    /// </summary>
    /// <param name="directionPlayData"></param>
    protected void PlayDirection(DirectionPlayDataBase directionPlayData)
    {
        // _directionType is an index into _directionPlayers, so each type number must match a
        // player's slot, and a type out of range throws.
        _currentDirection = _directionPlayers[directionPlayData._directionType];
        _currentDirection.Play(directionPlayData);
    }

    /// <summary>
    /// 演出速度を変える
    /// </summary>
    virtual public void ChangeDirectionSpeed()
    {
        // Does nothing until a speed object is set, and again after Terminate.
        if (_directionPlaySpeed == null) { return; }
        _directionPlaySpeed.ChangeDirectionSpeed();
    }

    /// <summary>
    /// 演出の削除
    /// </summary>
    public virtual void Terminate()
    {
        if(_directionPlayers != null)
        {
            foreach (DirectionPlayerBase dp in _directionPlayers)
            {
                // Each player gets its own Terminate before the array is dropped.
                dp.Terminate();
            }
        }

        _directionPlayData.Clear();
        _currentDirection = null;

        // With the players dropped, Execute cannot play queued data until the array is assigned
        // again.
        _directionPlayers = null;
        _directionPlaySpeed = null;
    }
}
