/*
 * Steps through a talk event's messages in a text box, one message per advance. Play shows the
 * first message and sets the playing flag. Each later PlayNext does one of three things: finishes
 * text that is still being typed, shows the next message, or, once all messages have been shown,
 * clears the box, runs the data's callback and clears the flag. The message, text-box-type and
 * position arrays are read with the same index, so each must be at least as long as _messages.
 */
using UnityEngine;
using DG.Tweening;

public class DirectionTalkPlayer : DirectionPlayerBase
{
    /// <summary>
    /// Positions a text box can be placed at; MAX counts the entries and is not a position.
    /// </summary>
    public enum eEnemyPosIndex
    {
        STRONG_ENEMY_LEFT_0,
        STRONG_ENEMY_RIGHT_0,

        WEAK_ENEMY_LEFT_0,
        WEAK_ENEMY_RIGHT_0,

        WEAK_ENEMY_LEFT_1,
        WEAK_ENEMY_RIGHT_1,
        
        BOSS_ENEMY,


        MAX,
    }



    /// <summary> 会話イベント表示メニュー </summary> 
    private SneakingTalk_Menu _sneakingTalkMenu;
    /// <summary> メッセージ再生番号 </summary> 
    private int _play_message_index;

    /// <summary> 再生中であるか否か </summary> 
    private bool _is_play;

    /// <summary>
    /// Set by Play and read by every PlayNext, so Play must come first.
    /// </summary>
    private DirectionTalkData _directionTalkData;

    private eEnemyPosIndex[] _enemyButtonPosType;

    public DirectionTalkPlayer(SneakingTalk_Menu menu, ePossibleOperateType possibleOperateType,
        DirectionPlaySpeed directionPlaySpeed) : base(possibleOperateType,directionPlaySpeed)
    {
        _sneakingTalkMenu = menu;
    }

    /// <summary> 命令が再生中か </summary> 
    public override bool IsPlay()
    {
        return _is_play;
    }

    /// <summary> 再生する </summary> 
    public override async void PlayNext()
    {
        float speed = _directionPlaySpeed._talk_event_speed;
        if (_sneakingTalkMenu.IsPlayText())
        {
            _sneakingTalkMenu.SkipText();
            return;
        }

        // An index past the end means the box has already been cleared, so further advances do
        // nothing.
        if (_play_message_index > _directionTalkData._messages.Length) return;

        _sequence = DOTween.Sequence();
        // Example with three messages: Play shows message 0 and sets the index to 1. Two PlayNext
        // calls show messages 1 and 2. The third sees index 3 and clears the box, and the index
        // becomes 4, so later calls return at the check above.
        if (_play_message_index >= _directionTalkData._messages.Length)
        {
            _play_message_index++;
            _sequence.Append(_sneakingTalkMenu.ClearTextBox(speed));
            _sequence.AppendInterval(0.2f);
            _sequence.Play();

            // The callback runs as soon as the clear sequence starts, not after it ends.
            _directionTalkData._callback?.Invoke();

            await Utility.WaitGeneralProcess(() => !_sequence.IsActive(), () =>
            {
                _sequence.Kill(true);
            });
            _is_play = false;

        }
        else
        {
            TalkEvent_MasterData.eTextBoxType textBoxType = _directionTalkData._textBoxType[_play_message_index];
            string message = _directionTalkData._messages[_play_message_index];
            _sneakingTalkMenu.UpdateTextBox(textBoxType, message, _enemyButtonPosType[_play_message_index], speed);
            _play_message_index++;

        }
    }

    /// <summary> 再生する </summary> 
    public override void Play(DirectionPlayDataBase directionPlayData)
    {
        float speed = _directionPlaySpeed._talk_event_speed;
        _directionTalkData = (DirectionTalkData)directionPlayData;
        _enemyButtonPosType = _directionTalkData._leftPosIndexs;
        // With no messages nothing is shown and the flag stays false, so IsPlay reports false at
        // once.
        if (_directionTalkData._messages.Length == 0) return;
        _is_play = true;
        _play_message_index = 0;
        TalkEvent_MasterData.eTextBoxType textBoxType = _directionTalkData._textBoxType[_play_message_index];
        string message = _directionTalkData._messages[_play_message_index];
        _sneakingTalkMenu.UpdateTextBox(textBoxType, message, _enemyButtonPosType[_play_message_index], speed);
        _play_message_index++;

    }
}
