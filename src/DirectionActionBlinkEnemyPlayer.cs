/*
 * Flashes one enemy's sprite. Play first clears that enemy's action bubble, then awaits the blink
 * at the configured speed. IsPlay reports true for the whole blink, so a caller can poll it to
 * learn when the step has finished.
 */
using UnityEngine;

public class DirectionActionBlinkEnemyPlayer : DirectionPlayerBase
{
    public DirectionActionBlinkEnemyPlayer( BattleEnemy_Menu battleEnemyMenu , DirectionPlayerBase.ePossibleOperateType possibleOperateType , DirectionPlaySpeed directionPlaySpeed ) : base( possibleOperateType , directionPlaySpeed )
    {
        _battleEnemyMenu = battleEnemyMenu ;
    }

    private BattleEnemy_Menu _battleEnemyMenu ;

    private bool _is_play = false;
    public override bool IsPlay()
    {
        return _is_play ;
    }

    public override void PlayNext()
    {

    }

    /// <summary>
    /// Play is async void, so it returns to the caller at its first await, and _is_play is the only
    /// completion signal. It expects a DirectionActionBlinkEnemyData.
    /// </summary>
    public async override void Play( DirectionPlayDataBase directionPlayData )
    {
        float speed = _directionPlaySpeed._action_blink_enemy_speed;
        DirectionActionBlinkEnemyData actionBlinkEnemyData = directionPlayData as DirectionActionBlinkEnemyData;
        _is_play = true;
        int target_id = actionBlinkEnemyData._target_id ;
        _battleEnemyMenu.SetActionBubble( target_id , null );
        await _battleEnemyMenu.ActionBlinkEnemySprite( target_id , speed );
        _is_play = false;
    }
}
