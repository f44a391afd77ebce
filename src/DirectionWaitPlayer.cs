/*
 * Holds the direction queue until a condition supplied in the data is met. Play awaits
 * Utility.WaitGeneralProcess on the data's _judge_action with no second callback, and IsPlay stays
 * true until that wait returns.
 */
using UnityEngine;
using DG.Tweening;

public class DirectionWaitPlayer : DirectionPlayerBase
{
    private bool _is_playing;


    public DirectionWaitPlayer(ePossibleOperateType possibleOperateType,
        DirectionPlaySpeed directionPlaySpeed) : base(possibleOperateType,directionPlaySpeed)
    {

    }

    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        var data = (DirectionWaitData)directionPlayData;
        _is_playing = true;
        await Utility.WaitGeneralProcess(data._judge_action, null);

        _is_playing = false;
    }

    public override void PlayNext()
    {
    }

    public override bool IsPlay()
    {
        return _is_playing;
    }
}
