/*
 * Holds one talk sequence: the message lines, a text box type per line, a left speaker position
 * per line and an optional callback.
 */
using UnityEngine;

public class DirectionTalkData : DirectionPlayDataBase
{
    public DirectionTalkData( string[] messages, TalkEvent_MasterData.eTextBoxType[] textBoxTypes , int directionType , DirectionTalkPlayer.eEnemyPosIndex[] leftTalkIndexs = null , System.Action callback = null ) : base( directionType )
    {
        // Without given positions, one BOSS_ENEMY entry is made per message so the array matches
        // messages in length. For example, three messages give {BOSS_ENEMY, BOSS_ENEMY,
        // BOSS_ENEMY}.
        if( leftTalkIndexs == null )
        {
            leftTalkIndexs = new DirectionTalkPlayer.eEnemyPosIndex[messages.Length] ;
            System.Array.Fill( leftTalkIndexs , DirectionTalkPlayer.eEnemyPosIndex.BOSS_ENEMY );
        }
        _messages = messages ;
        _textBoxType = textBoxTypes ; 
        _callback = callback;
        _leftPosIndexs = leftTalkIndexs;
    }

    public string[] _messages ; 
    public TalkEvent_MasterData.eTextBoxType[] _textBoxType ;
    public DirectionTalkPlayer.eEnemyPosIndex[] _leftPosIndexs ;
    public System.Action _callback ;
}
