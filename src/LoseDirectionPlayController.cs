/*
 * Sets up the direction controller for the lose scene. Initialize fetches the speed component and
 * the two lose menus, then creates one player per lose direction type, each stored in the slot
 * matching its type's value. It finally clears any queued data and the current direction. The
 * fade-screen player takes no operation; the other four accept NEXT_DIRECTION.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoseDirectionPlayController : DirectionPlayControllerBase<LoseDirectionPlayController>
{
    /// <summary>
    /// Call this before queuing lose directions: the clear at the end discards anything queued
    /// earlier.
    /// </summary>
    public void Initialize( DirectionDisplayEffectProgress directionDisplayEffectProgress , Image directionSpeedImage , int stage_id )
    {
        _directionPlaySpeed = GetComponent<DirectionPlaySpeed>() ;
        _directionPlaySpeed.Initialize(directionSpeedImage);
        LoseTalk_Menu loseTalkMenu = MenuManager.instance.GetMenu<LoseTalk_Menu>();
        LoseSprite_Menu loseSpriteMenu = MenuManager.instance.GetMenu<LoseSprite_Menu>() ;
        // The size 5 equals the number of types before MAX, so each type's int value is a valid
        // slot. A new type needs a larger array.
        _directionPlayers = new DirectionPlayerBase[5];
        _directionPlayers[( int )eLoseDirectionType.TALK_EVENT] = new DirectionLoseTalkPlayer
            ( loseTalkMenu , DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION , _directionPlaySpeed );
        _directionPlayers[( int )eLoseDirectionType.CHANGE_SPRITE] = new DirectionLoseSpriteChangePlayer
            ( DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION , loseSpriteMenu , stage_id , directionDisplayEffectProgress , _directionPlaySpeed );
        _directionPlayers[( int )eLoseDirectionType.Z_MOVE] = new DirectionLoseZPlayer
            ( loseSpriteMenu , directionDisplayEffectProgress , DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION , _directionPlaySpeed );
        _directionPlayers[( int )eLoseDirectionType.FADE_SCREEN] = new DirectionFadeBlackScreenPlayer
            ( directionDisplayEffectProgress , DirectionPlayerBase.ePossibleOperateType.NONE , _directionPlaySpeed );
        _directionPlayers[( int )eLoseDirectionType.OTHER] = new DirectionOtherPlayer
            ( DirectionPlayerBase.ePossibleOperateType.NEXT_DIRECTION , _directionPlaySpeed );
        _directionPlayData.Clear();
        _currentDirection = null;
    }

    /// <summary>
    /// These values double as indices into _directionPlayers, and MAX equals the number of player
    /// slots.
    /// </summary>
    public enum eLoseDirectionType
    {
        TALK_EVENT,
        CHANGE_SPRITE,
        Z_MOVE,
        FADE_SCREEN,
        OTHER,
        MAX
    }
}
