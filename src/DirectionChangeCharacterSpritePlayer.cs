/*
 * Plays face-change directions by handing the target and face ids straight to
 * CharacterSprite_Menu, which makes the change in one synchronous call.
 */
using UnityEngine;

/* [ DirectionChangeCharacterSpritePlayer.cs ]
* 
* 会話イベントディレクション上の演出管理を行うクラス
*/

public class DirectionChangeCharacterSpritePlayer : DirectionPlayerBase
{
    private CharacterSprite_Menu _characterSpriteMenu;
    private bool _is_playing;

    public DirectionChangeCharacterSpritePlayer(CharacterSprite_Menu characterSpriteMenu, ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed)
        : base(possibleOperateType, directionPlaySpeed)
    {
        _characterSpriteMenu = characterSpriteMenu;
    }

    public override void Play(DirectionPlayDataBase directionPlayData)
    {

        var speed = _directionPlaySpeed._struggle_speed;
        // The cast yields null for any other data type, and the next access to data then throws,
        // so only DirectionChangeCharacterSpriteData may be passed in.
        var data = directionPlayData as DirectionChangeCharacterSpriteData;

        // The flag is set and cleared inside this one synchronous call, so IsPlay already reads
        // false when Play returns.
        _is_playing = true;
        _characterSpriteMenu.ChangeCharacterFaceSprite(data._target_id, data._face_id);
        _is_playing = false;
    }

    public override void PlayNext()
    {
        // nop
    }

    public override bool IsPlay()
    {
        return _is_playing;
    }
}
