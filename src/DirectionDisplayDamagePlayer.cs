/*
 * Shows damage, heal and bad-state-heal numbers for one step and updates the HP gauges of whoever
 * was hit; on stage 6 it also updates enemy VP. Play chooses a branch by damage type and places
 * one popup per entry. A repeated hit on the same target in a damage step gets a random offset so
 * the numbers do not overlap. For damage, Play awaits a blink-and-shake effect on each distinct
 * target. IsPlay is true from the start of Play until that effect ends; the heal branches clear it
 * as soon as their popups have been started.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;

public class DirectionDisplayDamagePlayer : DirectionPlayerBase
{
    public DirectionDisplayDamagePlayer( BattleEnemy_Menu battleEnemyMenu , PlayerStatus_Menu playerStatusMenu , DamageDisplay_Menu damageDisplayMenu , PlayerSprite_Menu playerSpriteMenu , DirectionDisplayEffectProgress directionDisplayEffectProgress ,  DirectionPlayerBase.ePossibleOperateType possibleOperateType , DirectionPlaySpeed directionPlaySpeed ) : base( possibleOperateType , directionPlaySpeed )
    {
        _battleEnemuMenu = battleEnemyMenu;
        _playerStatusMenu = playerStatusMenu;
        _damageDisplayMenu = damageDisplayMenu;
        _playerSpriteMenu = playerSpriteMenu;
        _directionDisplayEffectProgress = directionDisplayEffectProgress;
    }

    private DirectionDisplayEffectProgress _directionDisplayEffectProgress;
    private BattleEnemy_Menu _battleEnemuMenu;
    private PlayerStatus_Menu _playerStatusMenu;
    private DamageDisplay_Menu _damageDisplayMenu;
    private PlayerSprite_Menu _playerSpriteMenu;

    /// <summary>
    /// Play is async void, so callers poll IsPlay. The damage branch reads damages, current_hps and
    /// max_hps at each index of targets_id, so these arrays need at least as many entries as
    /// targets_id.
    /// </summary>
    public async override void Play( DirectionPlayDataBase directionPlayData )
    {
        DirectionDisplayDamageData directionDisplayDamageData = directionPlayData as DirectionDisplayDamageData;
        float speed = _directionPlaySpeed._damage_speed;
        _is_playing = true;
        int[] targets_id = directionDisplayDamageData._targets_id;
        int[] current_hps = directionDisplayDamageData._current_hps;
        int[] max_hps = directionDisplayDamageData._max_hps;
        int[] damages = directionDisplayDamageData._damages;
        int[] current_vps = directionDisplayDamageData._current_vps;
        // Without VP data, one -1 per target is made, so the stage 6 VP calls still get a value at
        // every index.
        if( current_vps == null )
        {
            current_vps = new int[targets_id.Length];
            System.Array.Fill( current_vps , -1 );
        }
        DirectionDisplayDamageData.eDamageType damageType = directionDisplayDamageData._damageType;
        int stage_id = StageManager.instance.stage_id;
        // This set holds the ids that already got a popup in this call; a later hit on the same id
        // gets a jittered position.
        HashSet<int> fill_enemy_id = new HashSet<int>();
        if( damageType == DirectionDisplayDamageData.eDamageType.DAMAGE )
        {
            // The damage level comes from the sum of all hits, not from each hit: under 20 gives
            // 0, 20 to 49 gives 1, 50 to 79 gives 2, and 80 or more gives 3. For example, hits of
            // 15 and 40 sum to 55, so every popup of this step uses level 2.
            int damage = damages.Sum() ;
            int damageLevel = 0 ;
            if( damage >= 20 )
            {
                if( damage < 50 )
                {
                    damageLevel = 1 ;
                }
                else if( damage < 80 )
                {
                    damageLevel = 2 ;
                }
                else
                {
                    damageLevel = 3 ;
                }
            }

            for( int i = 0 ; i < targets_id.Length ; i ++ )
            {
                int damage_value = damages[i];
                int target_id = targets_id[i] ;
                // -1 is the player: the player's HP gauge is updated and the popup is anchored on
                // the character image.
                if( target_id == -1 )
                {
                    _playerStatusMenu.SetHPValue( current_hps[i] , max_hps[i] );
                    Vector2 applySpritePos = _playerSpriteMenu.GetCharacterImageAnchorPos();
                    if( fill_enemy_id.Contains( -1 ) )
                    {
                        // A repeat hit on the player is jittered by up to 100 on each axis;
                        // enemies use 50 below.
                        applySpritePos += new Vector2( Random.Range( -100f , 100f ) , Random.Range( -100f , 100f ) );
                    }
                    _damageDisplayMenu.DoDisplayDamageSprite( applySpritePos , damage_value , damageLevel , true , DamageDisplay_Menu.eDamageType.NORMAL_DAMAGE , 0.4f , speed ) ;
                }
                else
                {
                    _battleEnemuMenu.SetEnemyHPValue( targets_id[i] , current_hps[i] , max_hps[i] );
                    // The VP gauge is only touched on stage id 6.
                    if( stage_id == 6 )
                    {
                        _battleEnemuMenu.SetEnemyVPValue( target_id , current_vps[i] ) ;
                    }

                    Vector2 applySpritePos = _battleEnemuMenu.GetSpritePos( target_id );
                    if( fill_enemy_id.Contains( target_id ) )
                    {
                        applySpritePos += new Vector2( Random.Range( -50f , 50f ) , Random.Range( -50f , 50f ) );
                    }
                    _damageDisplayMenu.DoDisplayDamageSprite( applySpritePos , damage_value , damageLevel , false , DamageDisplay_Menu.eDamageType.NORMAL_DAMAGE , 0.4f , speed );
                }

                // The id is added after its popup, so the first hit on each target is shown at the
                // exact position. For example, targets {2,2,-1} put the first popup on enemy 2,
                // the second within ±50 of it, and the player's popup unmoved.
                fill_enemy_id.Add( target_id );
            }

            // Distinct makes a target that was hit several times blink only once.
            IEnumerable<int> distinct_targeted_id = targets_id.Distinct();
            await DamageEffect( distinct_targeted_id , damages , speed );
        }
        else if( damageType == DirectionDisplayDamageData.eDamageType.BAD_STATE_HEAL )
        {
            // This branch shows every amount in damages at the player, whatever targets_id holds,
            // with damage level 0.
            for( int i = 0 ; i < damages.Length ; i++ )
            {
                Vector2 applySpritePos = _playerSpriteMenu.GetCharacterImageAnchorPos();
                if( fill_enemy_id.Contains( -1 ) )
                {
                    applySpritePos += new Vector2( Random.Range( -100f , 100f ) , Random.Range( -100f , 100f ) );
                }
                _damageDisplayMenu.DoDisplayDamageSprite( applySpritePos , damages[i] , 0 , true , DamageDisplay_Menu.eDamageType.BADSTATE_HEAL , 0.4f , speed );
            }
        }
        else if( damageType == DirectionDisplayDamageData.eDamageType.HEAL )
        {
            // The heal sound plays once, before any popup.
            HealEffect();
            for( int i = 0 ; i < targets_id.Length ; i++ )
            {
                int target_id = targets_id[i];
                if( target_id == -1 )
                {
                    _playerStatusMenu.SetHPValue( current_hps[i] , max_hps[i] );
                    // Each target shows every entry of damages, not only damages[i]. For example,
                    // two targets and damages {10,5} give four popups.
                    for( int j = 0 ; j < damages.Length ; j++ )
                    {
                        Vector2 applySpritePos = _playerSpriteMenu.GetCharacterImageAnchorPos();
                        if( fill_enemy_id.Contains( -1 ) )
                        {
                            applySpritePos += new Vector2( Random.Range( -100f , 100f ) , Random.Range( -100f , 100f ) );
                        }
                        _damageDisplayMenu.DoDisplayDamageSprite( applySpritePos , damages[j] , 0 , true , DamageDisplay_Menu.eDamageType.HEAL, 0.4f , speed );
                    }
                }
                else
                {
                    _battleEnemuMenu.SetEnemyHPValue( target_id , current_hps[i] , max_hps[i] );
                    if( stage_id == 6 )
                    {
                        _battleEnemuMenu.SetEnemyVPValue( target_id , current_vps[i] ) ;
                    }
                    for( int j = 0 ; j < damages.Length ; j++ )
                    {
                        Vector2 applySpritePos = _battleEnemuMenu.GetSpritePos( target_id );
                        if( fill_enemy_id.Contains( -1 ) )
                        {
                            applySpritePos += new Vector2( Random.Range( -100f , 100f ) , Random.Range( -100f , 100f ) );
                        }

                        _damageDisplayMenu.DoDisplayDamageSprite( applySpritePos , damages[j] , 0 , false , DamageDisplay_Menu.eDamageType.HEAL, 0.4f , speed );
                    }
                }
            }
        }

        // Popups in the heal branches are started but not awaited, so IsPlay goes false right
        // after they begin.
        _is_playing = false;
    }

    /// <summary>
    /// Plays the damage sound once and builds a single sequence of blinks. It then waits through
    /// Utility.WaitGeneralProcess until the sequence is no longer active, passing an action that
    /// kills the sequence with completion.
    /// </summary>
    private async UniTask DamageEffect( IEnumerable<int> targets_id , int[] damages , float speed )
    {
        Sequence appendSequence = DOTween.Sequence();
        SoundManager.instance.PlaySE( SoundManager.eSEType.DAMAGE );
        foreach( int target in targets_id )
        {
            // Order decides timing. An enemy blink joins the last appended step, or starts at time
            // zero if nothing has been appended yet. The player's blink and screen shake are
            // appended after all earlier steps. For example, distinct targets {3,-1,4} blink enemy
            // 3 first, then the player and enemy 4 together.
            if( target == -1 )
            {
                appendSequence.Append( _playerSpriteMenu.BlinkPlayerSprite( speed ) );
                appendSequence.Join( _directionDisplayEffectProgress.DoDisplayShakeRandom( 0.08f , 0.4f , speed ) ) ;
            }
            else
            {
                appendSequence.Join( _battleEnemuMenu.BlinkEnemySprite( target , speed ) ) ;
            }
        }

        await Utility.WaitGeneralProcess( ()=> { return !appendSequence.IsActive() ; } , ()=> { appendSequence.Kill( true ) ; } );
    }

    /// <summary>
    /// Only the heal sound; unlike DamageEffect, it has no tween to wait for.
    /// </summary>
    private void HealEffect()
    {
        SoundManager.instance.PlaySE( SoundManager.eSEType.HEAL );
    }

    public override void PlayNext()
    {

    }

    private bool _is_playing = false;
    public override bool IsPlay()
    {
        return _is_playing ;
    }
}
