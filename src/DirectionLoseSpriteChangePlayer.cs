/*
 * Swaps the sprite in one slot of the lose-sprite menu as a direction step. Play builds a sprite
 * id from the stage, slot and sprite number and queues the swap as a DOTween callback. It clears
 * _is_playing once the sequence has finished; PlayNext has no effect.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class DirectionLoseSpriteChangePlayer : DirectionPlayerBase
{
    DirectionDisplayEffectProgress _directionDisplayEffectProgress;
    LoseSprite_Menu _loseSpriteMenu;
    int _stage_id;
    bool _is_playing;

    /// <summary>
    /// やられの画像を変更する演出
    /// </summary>
    public DirectionLoseSpriteChangePlayer(ePossibleOperateType possibleOperateType, LoseSprite_Menu loseSpriteMenu, int stage_id, DirectionDisplayEffectProgress directionDisplayEffectProgress, DirectionPlaySpeed directionPlaySpeed) : base(possibleOperateType, directionPlaySpeed)
    {
        _loseSpriteMenu = loseSpriteMenu;
        _directionDisplayEffectProgress = directionDisplayEffectProgress;
        _stage_id = stage_id;
    }

    /// <summary>
    /// 演出再生
    /// </summary>
    /// <param name="directionPlayData"></param>
    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        float speed = _directionPlaySpeed._struggle_speed;
        var data = directionPlayData as DirectionPlayLoseSpriteChangeData;
        // _sequence is inherited from DirectionPlayerBase and is replaced on every Play.
        _sequence = DOTween.Sequence();
        _is_playing = true;

        int sprite_type_index = data._lose_sprite_type_index;
        int sprite_id = data._sprite_id;
        Sprite sprite = null;
        // idが-1の場合はスプライトがnull
        if (sprite_id != -1)
        {
            // Packs three numbers into one id: stage 2, slot 3 and sprite 45 give 2 * 100000 + 3 *
            // 1000 + 45 = 203045. Ids stay distinct only while sprite_id is below 1000 and the
            // slot index is below 100.
            int id = _stage_id * 100000 + sprite_type_index * 1000 + sprite_id;
            sprite = SingletonMonobehaviour<SpriteManager>.instance.GetSprite(id, PrefabLoader.eSpriteAssetType.LOSE_SPRITE);
        }
        else
        {
            sprite = null;
        }

        // The swap runs as a sequence callback so that it goes through the same wait-and-kill
        // path; Kill(true) completes the sequence, which runs the callback if it has not run yet.
        _sequence.AppendCallback(
            () =>
            {
                _loseSpriteMenu.ChangeSprite(sprite_type_index, sprite);
            });
        _sequence.Play();

        // The sequence stops being active once its only step, the callback, has run.
        await Utility.WaitGeneralProcess(() =>
        {
            return !_sequence.IsActive();
        },
        () =>
        {
            _sequence.Kill(true);
        });

        // IsPlay reports true from the start of Play until this line.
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
