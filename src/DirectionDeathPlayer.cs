/*
 * Plays a death as one DOTween sequence, and IsPlay is true while that sequence is active. When
 * the player's id -1 is among the dead, Play tints the background grey, sets the game-over flag,
 * and queues an OTHER direction that picks the lose guide. Otherwise it refreshes the mini map and
 * action button focus, and fades all dead enemies out together before their target buttons are
 * removed. If no enemies remain, it also restores the stage BGM. When the sequence completes, it
 * kills itself, which ends IsPlay.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;

public class DirectionDeathPlayer : DirectionPlayerBase
{
    public DirectionDeathPlayer( SneakingBackground_Menu sneakingBackgroundMenu , SelectTarget_ButtonMenu selectTargetButtonMenu , BattleEnemy_Menu battleEnemyMenu , MiniMap_Menu miniMapMenu , SneakingAction_ButtonMenu sneakingActionMenu, ePossibleOperateType possibleOperateType , DirectionPlaySpeed directionPlaySpeed ) : base( possibleOperateType , directionPlaySpeed )
    {
        _selectTargetButtonMenu = selectTargetButtonMenu;
        _battleEnemyMenu = battleEnemyMenu;
        _miniMapMenu = miniMapMenu ;
        _sneakingActionMenu = sneakingActionMenu ;
        _sneakingBackgroundMenu = sneakingBackgroundMenu ;
    }

    private SneakingBackground_Menu _sneakingBackgroundMenu ;
    private SelectTarget_ButtonMenu _selectTargetButtonMenu;
    private BattleEnemy_Menu _battleEnemyMenu;
    private SneakingAction_ButtonMenu _sneakingActionMenu ;
    private MiniMap_Menu _miniMapMenu;

    public override bool IsPlay()
    {
        return _sequence.IsActive();
    }

    public override void PlayNext()
    {
    }

    public override void Play( DirectionPlayDataBase directionPlayData )
    {
        float speed = _directionPlaySpeed._death_speed;
        DirectionDeathData deathData = directionPlayData as DirectionDeathData;
        _sequence = DOTween.Sequence() ;
        // -1 is the player's id, so this branch handles the player's death and fades no enemy
        // sprites.
        if( deathData._targets_id.Contains( -1 ) )
        {
            _sequence.AppendCallback( ()=> 
            {
                // The tint starts only when the sequence reaches this callback, and it takes 0.7
                // seconds independent of the play speed.
                _sneakingBackgroundMenu._backgroundImage.DOColor( new Color( 0.5f , 0.5f , 0.5f ) , 0.7f ) ;
            } ) ;

            // This runs immediately inside Play, before the sequence starts, unlike the tint
            // above.
            Sneaking_Part.SetGameOverFlag();
            // The choice between the memory and normal lose guide is deferred into an OTHER
            // direction, so it runs when the controller reaches that entry in its queue.
            System.Action action = () => 
            {
                OperateGuide_Menu menu = MenuManager.instance.GetMenu<OperateGuide_Menu>() ;
                if( Sneaking_Part._is_memory )
                {
                    menu.SetGuideList( OperateGuide_Menu.eGuideSceneType.SNEAKING_MEMORY_LOSE ) ;
                }
                else
                {
                    menu.SetGuideList( OperateGuide_Menu.eGuideSceneType.SNEAKING_LOSE ) ;
                }
            };
            DirectionOtherData otherData = new DirectionOtherData( action , ( int ) SneakingDirectionPlayController.eSneakingDirectionType.OTHER );
            SneakingDirectionPlayController.instance.AddDirectionPlayData( otherData );
        }
        else
        {
            _miniMapMenu.UpdateMiniMap() ;
            // The action menu only gets focus back if it is currently active.
            if( _sneakingActionMenu.is_active )
            {
                _sneakingActionMenu.FocusButton();
            }
            _sequence.Append( DisplayOffEnemySprite( deathData , speed ) ) ;
            // The enemy count is read now, while the sequence is only being built. If it is zero
            // at this moment, the stage BGM starts after the fades and button removal finish.
            if( BattleUnitManager.instance.battleEnemies.Count == 0 )
            {
                _sequence.AppendCallback( ()=> { SoundManager.instance.PlayBGM( StageManager.instance.GetStageBGMType( StageManager.instance.stage_id ) ) ; } );
            }
        }

        // Kill(true) completes and releases the sequence. After that, IsActive is false and IsPlay
        // reports the death as finished.
        _sequence.OnComplete( ()=> 
        {
            _sequence.Kill( true );
        } ) ;
        _sequence.Play() ;
    }

    /// <summary>
    /// The first fade is appended and every later one is joined, so all targets fade at once. For
    /// example, targets {3,5} start fading together, and SelectRemoveButton runs only after the
    /// longer of the two fades.
    /// </summary>
    private Tween DisplayOffEnemySprite( DirectionDeathData directionDeathData , float speed )
    {
        Sequence appendSequence = DOTween.Sequence();
        int[] targets_id = directionDeathData._targets_id;
        for( int i = 0 ; i < targets_id.Length ; i++ )
        {
            int target_id = targets_id[i];
            if( i == 0 )
            {
                appendSequence.Append( _battleEnemyMenu.FadeOutEnemySprite( target_id , speed ) );
            }
            else
            {
                appendSequence.Join( _battleEnemyMenu.FadeOutEnemySprite( target_id , speed ) );
            }
        }

        appendSequence.AppendCallback( ()=> { _selectTargetButtonMenu.SelectRemoveButton( targets_id ); } );
        return appendSequence ;
    }
}
