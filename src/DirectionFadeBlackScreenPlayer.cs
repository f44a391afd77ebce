/*
 * Plays a full-screen fade as one direction step. Play picks a fade-out or one of two fade-ins
 * from the data and runs the returned DOTween sequence. _is_playing stays true until the sequence
 * ends, which is how the controller knows the step is still running. PlayNext has no effect.
 */
using DG.Tweening;
using System;
using UnityEngine;

/// <summary>
/// 黒背景による独占演出を行うためのプレイヤー
/// </summary>
public class DirectionFadeBlackScreenPlayer : DirectionPlayerBase
{
    DirectionDisplayEffectProgress _directionDisplayEffectProgress;
    bool _is_playing;

    /// <summary>
    /// 黒背景による独占演出を行うためのプレイヤー
    /// </summary>
    public DirectionFadeBlackScreenPlayer(DirectionDisplayEffectProgress directionDisplayEffectProgress, ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed) : base(possibleOperateType, directionPlaySpeed)
    {
        _directionDisplayEffectProgress = directionDisplayEffectProgress;
    }

    /// <summary>
    /// 演出再生
    /// </summary>
    /// <param name="directionPlayData"></param>
    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        float speed = _directionPlaySpeed._fade_screen_speed;
        // as yields null for any other data type and the next field read would then throw, so this
        // player must be given DirectionFadeBlackScreenData.
        var data = directionPlayData as DirectionFadeBlackScreenData;
        _is_playing = true;

        int play_other_direction_count = data._play_other_direction_count;
        var is_fade_out = data._is_fade_out;
        var is_black = data._is_black;

        // This empty sequence is replaced by whichever fade the branches below return.
        var sequence = DOTween.Sequence();

        if (is_fade_out)
        {
            sequence = _directionDisplayEffectProgress.DoDisplayFadeOut(1.0f, speed);
        }
        else if (is_black)
        {
            // The two fade-in variants differ only in the key type passed: MAX when the screen is
            // black, DECISION otherwise.
            sequence = _directionDisplayEffectProgress.DoDisplayFadeIn(MenuInput.eKeyType.MAX, 1.0f, speed);
        }
        else
        {
            sequence = _directionDisplayEffectProgress.DoDisplayFadeIn(MenuInput.eKeyType.DECISION, 1.0f, speed);
        }

        sequence.Play();

        // Waits until the sequence is no longer active; the second delegate completes and kills
        // the sequence if the helper invokes it.
        await Utility.WaitGeneralProcess(() =>
        {
            return !sequence.IsActive();
        },
        () =>
        {
            sequence.Kill(true);
        });

        // Cleared only after the wait, so IsPlay stays true for the whole fade.
        _is_playing = false;
    }

    /// <summary>
    /// 次の演出を準備
    /// </summary>
    public override void PlayNext()
    {
        return;
    }

    /// <summary>
    /// 再生中か判定する処理
    /// </summary>
    /// <returns></returns>
    public override bool IsPlay()
    {
        return _is_playing;
    }
}
