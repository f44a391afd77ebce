/*
 * Plays set-character directions by running the tween sequence that CharacterSprite_Menu returns,
 * and keeps IsPlay true until that sequence is no longer active.
 */
using UnityEngine;
using DG.Tweening;
using Cysharp.Threading.Tasks;

/* [ DirectionSetCharacterSpritePlayer.cs ]
* 
* 会話イベントディレクション上の演出管理を行うクラス
*/

public class DirectionSetCharacterSpritePlayer : DirectionPlayerBase
{
    private CharacterSprite_Menu _characterSpriteMenu;
    private bool _is_playing;
    public DirectionSetCharacterSpritePlayer(CharacterSprite_Menu characterSpriteMenu, ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed)
        : base(possibleOperateType, directionPlaySpeed)
    {
        _characterSpriteMenu = characterSpriteMenu;
    }

    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        var speed = _directionPlaySpeed._struggle_speed;
        var data = directionPlayData as DirectionSetCharacterSpriteData;

        _sequence = DOTween.Sequence();
        _is_playing = true;
        _sequence = _characterSpriteMenu.SetCharacterSprite(data._target_id, data._character_id);
        // The first delegate ends the wait once the sequence is inactive. The second is handed the
        // kill-with-complete action, and DOTween's Kill(true) jumps the tween to its end state.
        await Utility.WaitGeneralProcess( ()=> _sequence.IsActive() == false, ()=> _sequence.Kill(true));
        // Cleared only after the await resumes, so IsPlay stays true for the whole tween.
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
