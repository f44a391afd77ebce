/*
 * Plays the peek sequence. It marks the player's action as complete, then runs two display fades,
 * each followed by a pause scaled by the peek speed. After that it sets the player image, shows
 * the peek onomatopoeia and shakes the display, and a final long fade ends it. Play awaits the end
 * of _sequence and keeps _is_playing true until then.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;


/// <summary>
/// 覗き込み演出のプレイヤー
/// </summary>
public class DirectionPeekPlayer : DirectionPlayerBase
{
    // 戦闘画面の表示演出系クラス
    private DirectionDisplayEffectProgress _directionDisplayEffectProgress;

    // プレイヤー立ち絵表示系のクラス取得
    private PlayerSprite_Menu _playerSpriteMenu;

    // オノマトピア表示系のクラス取得
    private Onomatopia_Menu _onomatopiaMenu;


    /// <summary>
    /// True from the start of Play until the awaited sequence has ended.
    /// </summary>
    private bool _is_playing;


    public DirectionPeekPlayer(PlayerSprite_Menu playerSpriteMenu, Onomatopia_Menu onomatopiaMenu, DirectionDisplayEffectProgress directionDisplayEffectProgress,
                        ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed)
                        : base(possibleOperateType, directionPlaySpeed)
    {
        _playerSpriteMenu = playerSpriteMenu;
        _directionDisplayEffectProgress = directionDisplayEffectProgress;
        _onomatopiaMenu = onomatopiaMenu;
    }

    /// <summary>
    /// 演出を再生
    /// </summary>
    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        float setting_speed = _directionPlaySpeed._peek_speed;

        DirectionPeekData directionPeekData = directionPlayData as DirectionPeekData;

        _is_playing = true;

        // プレイヤーの行動を終了したとする
        TurnProgress.SetPlayerActionCompleteFlag();

        // プレイヤーの立ち絵表示制御
        PlayerStateData playerStateData = directionPeekData._playerStateData;

        // 口を塞いでいるか
        bool is_restraint_mouth = playerStateData._silent_value > 0;

        // 演出開始

        _sequence = DOTween.Sequence();

        // Fade durations are passed together with the speed, and the pauses are divided by it: at
        // speed 2 each 0.2 pause lasts 0.1 seconds.
        _sequence
            // 落下
            .Append(
                _directionDisplayEffectProgress.DoDisplayFade(
                    1, 0, 0.5f, setting_speed))
            .AppendInterval(0.2f / setting_speed)
            // 着地
            .Append(
                _directionDisplayEffectProgress.DoDisplayFade(
                    1, 0, 0.5f, setting_speed))
            .AppendInterval(0.2f / setting_speed)
            // プレイヤーの表示
            .AppendCallback(() =>
            {
                // Runs only after both fades and both pauses have finished.
                _playerSpriteMenu.SetCharacterImage(
                    playerStateData,
                    is_face_change: true);

                _onomatopiaMenu.DisplayPeekOnomatopia(
                    playerStateData._estrus_value,
                    is_restraint_mouth,
                    duration: 3f,
                    setting_speed);

                // Its return value is not added to _sequence, so the length of the sequence does
                // not depend on the shake.
                _directionDisplayEffectProgress.DoDisplayShakeRandom(
                    random_direction: 0.02f, duration: 1f, setting_speed);
            })
            // 立ち絵表示を残したまま、ハート等を消して演出終了
            .Append(
                _directionDisplayEffectProgress.DoDisplayFade(
                    1, 0, duration: 3f, setting_speed)
            )
            .Play();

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
