/*
 * Changes the player's standing image. For a restraint or undressing result it also plays a sound,
 * a display fade and a shake; otherwise it only swaps the image. Play builds _sequence, plays it
 * and awaits its end, keeping _is_playing true the whole time. The restraint sound is looked up by
 * restraint type in _restraintSEMap.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// プレイヤーの立ち絵を変化させる演出のプレイヤー
/// </summary>
public class DirectionPlayerSpriteChangePlayer : DirectionPlayerBase
{
    // 演出に使用するSEId
    private Dictionary<GrantBadStatus.eRestraintType, SoundManager.eSEType>  _restraintSEMap = new Dictionary<GrantBadStatus.eRestraintType, SoundManager.eSEType>
    {
        { GrantBadStatus.eRestraintType.ROPE_0, SoundManager.eSEType.GISIGISI},
        { GrantBadStatus.eRestraintType.SLIME, SoundManager.eSEType.GISIGISI},
        { GrantBadStatus.eRestraintType.SHACKLES, SoundManager.eSEType.GACHA},
        { GrantBadStatus.eRestraintType.ROPE_1, SoundManager.eSEType.GISIGISI},
        { GrantBadStatus.eRestraintType.IRON_BAR, SoundManager.eSEType.KACHA},
        { GrantBadStatus.eRestraintType.WARP, SoundManager.eSEType.WARP},
        { GrantBadStatus.eRestraintType.ALLOY, SoundManager.eSEType.KATAKATA},
        { GrantBadStatus.eRestraintType.FRAME, SoundManager.eSEType.KACHA},
        { GrantBadStatus.eRestraintType.TENTACLE, SoundManager.eSEType.GISIGISI},
        { GrantBadStatus.eRestraintType.RESIN, SoundManager.eSEType.KATAKATA},
        { GrantBadStatus.eRestraintType.ROPE_2, SoundManager.eSEType.GISIGISI},
        { GrantBadStatus.eRestraintType.SHACKLES_1, SoundManager.eSEType.KACHA},
        { GrantBadStatus.eRestraintType.LABER, SoundManager.eSEType.GISIGISI},
        { GrantBadStatus.eRestraintType.BINDER, SoundManager.eSEType.GISIGISI}
    };

    // 戦闘画面の表示演出系クラス
    private DirectionDisplayEffectProgress _directionDisplayEffectProgress;

    // プレイヤー立ち絵表示系のクラス取得
    private PlayerSprite_Menu _playerSpriteMenu;


    /// <summary>
    /// True from the start of Play until the awaited sequence has ended.
    /// </summary>
    private bool _is_playing;


    public DirectionPlayerSpriteChangePlayer(ePossibleOperateType possibleOperateType, PlayerSprite_Menu playerSpriteMenu,
                            DirectionDisplayEffectProgress directionDisplayEffectProgress, DirectionPlaySpeed directionPlaySpeed)
                            : base(possibleOperateType ,directionPlaySpeed)
    {
        _playerSpriteMenu = playerSpriteMenu;
        _directionDisplayEffectProgress = directionDisplayEffectProgress;
    }


    /// <summary>
    /// 演出を再生
    /// </summary>
    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        // The struggle speed is passed to both the fade and the shake.
        float setting_speed = _directionPlaySpeed._struggle_speed;

        DirectionPlayerSpriteChangeData directionPlayerSpriteChangeData = directionPlayData as DirectionPlayerSpriteChangeData;

        // 演出開始
        _sequence = DOTween.Sequence();

        // 演出のプレイ中とする
        _is_playing = true;

        // プレイヤー立ち絵の制御
        PlayerStateData playerStateData = directionPlayerSpriteChangeData._playerStateData;

        // 再生する演出が行動の結果による拘束または脱衣の演出の場合
        if (directionPlayerSpriteChangeData._is_restraint_direction || directionPlayerSpriteChangeData._is_undressing_direction)
        {
            // The image changes in the first callback, so it is already swapped when the fade and
            // shake start.
            _sequence.AppendCallback(() =>
                {
                    // 立ち絵の表示を設定する
                    _playerSpriteMenu.SetCharacterImage(
                        playerStateData,
                        is_face_change: true);

                    // SEを再生する
                    if (directionPlayerSpriteChangeData._is_restraint_direction)
                    {
                        // The restraint type must be one of the 14 keys in _restraintSEMap; the
                        // indexer throws KeyNotFoundException for any other. When both flags are
                        // set, the restraint sound is the one that plays.
                        SingletonMonobehaviour<SoundManager>.instance.PlaySE(_restraintSEMap[playerStateData._restraintType]);
                    }
                    else
                    {
                        SingletonMonobehaviour<SoundManager>.instance.PlaySE(SoundManager.eSEType.UNDRESSING);
                    }
                });

            // The fade and the shake are joined, so they run together and the sequence lasts as
            // long as the longer of the two.
            _sequence
                // 暗転
                .Append(_directionDisplayEffectProgress.DoDisplayFade(
                        1, 0, 0.5f, setting_speed)
                )
                // 振動を再生する
                .Join( _directionDisplayEffectProgress.DoDisplayShakeRandom(0.08f, 0.4f, setting_speed));
        }
        else
        {
            // 立ち絵表示
            _sequence.AppendCallback(() =>
            {
                // Here the sequence holds only this callback, so it ends almost as soon as it
                // plays.
                _playerSpriteMenu.SetCharacterImage(
                    playerStateData,
                    is_face_change: true);
            });
        }

        _sequence.Play();

        // Awaiting here keeps _is_playing true until the wait ends; the delegates check whether
        // the sequence has stopped and kill it with completion.
        await Utility.WaitGeneralProcess(
            null_termination_flag_func: () => { return !_sequence.IsActive(); },
            termination_processing: () => { _sequence.Kill(true); });

        _is_playing = false;
    }

    public override void PlayNext()
    {
    }


    /// <summary>
    /// 演出の再生中か
    /// </summary>
    public override bool IsPlay() { return _is_playing; }
}
