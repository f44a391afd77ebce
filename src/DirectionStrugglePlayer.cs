/*
 * Plays the direction for the player struggling against a restraint: a sound chosen by restraint
 * type, a sideways screen shake, and then, outside talk events, a floating heal number at the
 * character image. Play is async void, so callers can only tell it has finished through IsPlay,
 * which stays true from the start of Play until its last step. When the data says the restraint
 * was removed, the damage id on the player state is cleared and the character image is redrawn.
 * There are two sound tables: one is used when the data's _is_mouse flag is set, the other when it
 * is not.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// _directionPlaySpeed comes from DirectionPlayerBase and sets the timing of the shake and the heal
/// number.
/// </summary>
public class DirectionStrugglePlayer : DirectionPlayerBase
{
    /// <summary> 拘束のタイプに応じて鳴らすもがきSE格納辞書(通常) </summary>
    private readonly Dictionary<GrantBadStatus.eRestraintType, SoundManager.eSEType> _struggleSEMap =
        new()
        {
            //ロープ1
            {GrantBadStatus.eRestraintType.ROPE_0, SoundManager.eSEType.GISIGISI},

            //スライム
            {GrantBadStatus.eRestraintType.SLIME, SoundManager.eSEType.GISIGISI},

            //手錠1
            {GrantBadStatus.eRestraintType.SHACKLES, SoundManager.eSEType.GACHAGACHA},
        
            //ロープ2
            {GrantBadStatus.eRestraintType.ROPE_1, SoundManager.eSEType.GISIGISI},

            //鉄棒
            {GrantBadStatus.eRestraintType.IRON_BAR, SoundManager.eSEType.KACHA},

            //妖精の国
            {GrantBadStatus.eRestraintType.WARP, SoundManager.eSEType.KACHA},

            //合金
            {GrantBadStatus.eRestraintType.ALLOY, SoundManager.eSEType.KATAKATA},

            //金属フレーム
            {GrantBadStatus.eRestraintType.FRAME, SoundManager.eSEType.KACHA},

            //触手
            {GrantBadStatus.eRestraintType.TENTACLE, SoundManager.eSEType.GISIGISI},

            //樹脂
            {GrantBadStatus.eRestraintType.RESIN, SoundManager.eSEType.KATAKATA},

            //ロープ3
            {GrantBadStatus.eRestraintType.ROPE_2, SoundManager.eSEType.GISIGISI},

            //手錠2
            {GrantBadStatus.eRestraintType.SHACKLES_1, SoundManager.eSEType.KACHA},

            //ラバー
            {GrantBadStatus.eRestraintType.LABER, SoundManager.eSEType.GISIGISI},
            
            //バインダー
            { GrantBadStatus.eRestraintType.BINDER, SoundManager.eSEType.GISIGISI },
        };

    /// <summary> 拘束のタイプに応じて鳴らすもがきSE格納辞書(マウス) </summary>
    private readonly Dictionary<GrantBadStatus.eRestraintType, SoundManager.eSEType> _struggleMouseSEMap =
        new()
        {
            //ロープ1
            {GrantBadStatus.eRestraintType.ROPE_0, SoundManager.eSEType.GISIGISI},

            //スライム
            {GrantBadStatus.eRestraintType.SLIME, SoundManager.eSEType.GISIGISI},

            //手錠1
            {GrantBadStatus.eRestraintType.SHACKLES, SoundManager.eSEType.GACHAGACHA},
        
            //ロープ2
            {GrantBadStatus.eRestraintType.ROPE_1, SoundManager.eSEType.GACHAGACHA},

            //鉄棒
            {GrantBadStatus.eRestraintType.IRON_BAR, SoundManager.eSEType.KACHA},

            //妖精の国
            {GrantBadStatus.eRestraintType.WARP, SoundManager.eSEType.KACHA},

            //合金
            {GrantBadStatus.eRestraintType.ALLOY, SoundManager.eSEType.GISIGISI},

            //金属フレーム
            {GrantBadStatus.eRestraintType.FRAME, SoundManager.eSEType.GISIGISI},

            //触手
            {GrantBadStatus.eRestraintType.TENTACLE, SoundManager.eSEType.SLIME},

            //樹脂
            {GrantBadStatus.eRestraintType.RESIN, SoundManager.eSEType.SLIME},

            //ロープ3
            {GrantBadStatus.eRestraintType.ROPE_2, SoundManager.eSEType.KASAKASA},

            //手錠2
            {GrantBadStatus.eRestraintType.SHACKLES_1, SoundManager.eSEType.KASAKASA},

            //ラバー
            {GrantBadStatus.eRestraintType.LABER, SoundManager.eSEType.GACHAGACHA},
            
            //バインダー
            { GrantBadStatus.eRestraintType.BINDER, SoundManager.eSEType.GACHAGACHA },
        };
    /// <summary> ダメージ表示メニュー </summary>
    private DamageDisplay_Menu _damageDisplayMenu;
    /// <summary> プレイヤー表示メニュー </summary>
    private PlayerSprite_Menu _playerSpriteMenu;
    /// <summary> ディレクション演出管理 </summary>
    private DirectionDisplayEffectProgress _directionDisplayEffectProgress;
    /// <summary> 再生中であるか否か </summary>
    private bool _is_playing = false;

    /// <summary>
    /// Only stores the menus it drives; no playback starts here.
    /// </summary>
    public DirectionStrugglePlayer(DamageDisplay_Menu damageDisplayMenu, PlayerSprite_Menu playerSpriteMenu,
        DirectionDisplayEffectProgress directionDisplayEffectProgress, ePossibleOperateType possibleOperateType,
        DirectionPlaySpeed directionPlaySpeed) : base(possibleOperateType, directionPlaySpeed)
    {
        _damageDisplayMenu = damageDisplayMenu;
        _playerSpriteMenu = playerSpriteMenu;
        _directionDisplayEffectProgress = directionDisplayEffectProgress;
    }

    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        // Read once when Play starts, so a speed change during playback only affects the next
        // struggle.
        float speed = _directionPlaySpeed._struggle_speed;

        // The cast throws InvalidCastException if any other data type is routed to this player.
        var director_data = (DirectionStruggleDamageData)directionPlayData;
        _is_playing = true;
        int struggle_value = director_data._struggle_value;
        PlayerStateData playerStateData = director_data._playerStateData;
        bool is_recover_restraint = director_data._is_recover_restraint;
        GrantBadStatus.eRestraintType restraintType = director_data._restraintType;
        bool is_talk_event = director_data._is_talk_event;
        // Chooses which of the two sound tables is used.
        var is_mouse = director_data._is_mouse;

        // This local is separate from the inherited _sequence member that other players use.
        Sequence _sequence = DOTween.Sequence();

        if(is_mouse)
        {

            // The sound is the sequence's first step. Both tables list the same restraint types,
            // and looking up a type that is not listed throws KeyNotFoundException.
            _sequence.AppendCallback(() =>
            {
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(_struggleMouseSEMap[restraintType]);
            });
        }

        else
        {

            _sequence.AppendCallback(() =>
            {
                SingletonMonobehaviour<SoundManager>.instance.PlaySE(_struggleSEMap[restraintType]);
            });
        }
        // The shake follows the sound, and the struggle speed is passed in for its timing.
        _sequence.Append(_directionDisplayEffectProgress.DoDisplayShakeBeside(speed));

        // Waits until the sequence is no longer active. The second callback kills it with complete
        // set to true, which moves every remaining step to its end state so the sound and shake
        // are not left half done.
        await Utility.WaitGeneralProcess(() => !_sequence.IsActive(), () =>
        {
            _sequence.Kill(true);
        });
        // The heal number is not shown during talk events.
        if (!is_talk_event)
        {
            Vector2 damageDisplayPos = _playerSpriteMenu.GetCharacterImageAnchorPos();
            // The struggle value is shown as a BADSTATE_HEAL number at the character image's
            // anchor position; 0.4f and the speed are passed straight to the menu.
            _damageDisplayMenu.DoDisplayDamageSprite(damageDisplayPos, struggle_value, 0, true,
                DamageDisplay_Menu.eDamageType.BADSTATE_HEAL, 0.4f, speed);

            await Utility.WaitGeneralProcess(() => !_sequence.IsActive(), () =>
            {
                _sequence.Kill(true);
            });
        }


        // The damage id is cleared before the redraw, so SetCharacterImage receives a state with
        // no damage id.
        if (is_recover_restraint)
        {
            playerStateData.OffDamageID();
            _playerSpriteMenu.SetCharacterImage(playerStateData, true);

        }
        // Cleared only after every await, so IsPlay stays true through the heal number and the
        // image update.
        _is_playing = false;
    }

    /// <summary>
    /// There is nothing to advance; the struggle runs to its end by itself.
    /// </summary>
    public override void PlayNext()
    {
    }

    public override bool IsPlay()
    {
        return _is_playing;
    }
}
