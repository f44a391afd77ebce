/*
 * Plays a lose talk one message at a time. Play shows the first message and sets the playing flag.
 * Each later PlayNext either skips text still being typed, shows the next message and name with a
 * sound, or, once every message is shown, clears the text box with a DOTween sequence, runs the
 * callback and waits for the tween to end. The message index tracks progress, and moving it past
 * the message count marks clearing as started.
 */
using UnityEngine;
using DG.Tweening;
using System;
/// <summary>
/// ロストトーク専用のプレイヤー
/// </summary>
public class DirectionLoseTalkPlayer : DirectionPlayerBase
{
    private LoseTalk_Menu _loseTalkMenu;
    /// <summary>
    /// Index of the next message to show; equals the message count after the last one and one more
    /// once clearing begins.
    /// </summary>
    private int _play_message_index;
    private bool _is_play;
    private DirectionLoseTalkData _directionLoseTalkData;


    public DirectionLoseTalkPlayer(LoseTalk_Menu menu, ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed) : base(possibleOperateType, directionPlaySpeed)
    {
        this._loseTalkMenu = menu;
    }

    public override bool IsPlay()
    {
        return _is_play;
    }
    public override async void PlayNext()
    {
        float talk_speed = _directionPlaySpeed._talk_event_speed;
        //テキストが再生中の場合は、スキップを行わせる。
        if (this._loseTalkMenu.IsPlayText())
        {
            this._loseTalkMenu.SkipText();
            return;
        }

        //削除処理が既に開始されている場合は何もしない。
        if (this._play_message_index > this._directionLoseTalkData._messages.Length)
        {
            return;
        }

        //シーケンスの設定。
        _sequence = DOTween.Sequence();

        // With three messages, index 3 means all are shown, so this call clears and sets index 4,
        // and later calls return at the check above.
        if (this._play_message_index >= this._directionLoseTalkData._messages.Length)
        {
            //演出が完了した場合は、メッセージの削除を行う。
            this._play_message_index++;
            _sequence.Append(this._loseTalkMenu.ClearTextBox(talk_speed));
            _sequence.OnComplete(() =>
            {
                _sequence.Kill(true);
            });
            _sequence.Play();
            // Runs as soon as the clear sequence starts, not after it finishes.
            this._directionLoseTalkData._callback?.Invoke();
            //DOTweenが完了するまで待機。
            await Utility.WaitGeneralProcess(() => !_sequence.IsActive(), () => _sequence.Kill(true));
            // Reset only after the sequence is no longer active.
            _is_play = false;
        }
        else
        {
            string message = this._directionLoseTalkData._messages[this._play_message_index];
            // Names are read with the same index as messages.
            string name = this._directionLoseTalkData._names[this._play_message_index];
            SoundManager.instance.PlaySE(SoundManager.eSEType.SELECT_PAPER);
            this._loseTalkMenu.UpdateTextBox(message, name, talk_speed);
            this._play_message_index++;
        }
    }

    public override void Play(DirectionPlayDataBase directionPlayData)
    {
        float talk_speed = _directionPlaySpeed._talk_event_speed;

        this._directionLoseTalkData = directionPlayData as DirectionLoseTalkData;
        // With no messages, the playing flag and index keep their previous values.
        if (this._directionLoseTalkData._messages.Length == 0)
        {
            //メッセージが無いならreturn。
            return;
        }
        _is_play = true;
        this._play_message_index = 0;
        string message = this._directionLoseTalkData._messages[this._play_message_index];
        string name = this._directionLoseTalkData._names[this._play_message_index];
        this._loseTalkMenu.UpdateTextBox(message, name, talk_speed);
        // Starts the index at 1, so the first PlayNext shows the second message.
        this._play_message_index++;
    }
}
