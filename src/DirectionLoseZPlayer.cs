using DG.Tweening;

/// <summary>
/// 敗北時のZ演出 (LoseTalkEvent's Z_MOVE rows): the moving image of the lose sprite menu
/// (LoseSprite_Menu._moveImageTr, handed to DirectionDisplayEffectProgress as move image 0, the
/// Z_DAMAGE slot) is shaken beat by beat, optionally zooming it and flashing / shaking the screen.
/// DirectionLoseZData._param:
///   [0] beat count (at least 1; 1 when missing)
///   [1] shake strength of the moving image in pixels (10 when missing)
///   [2] zoom of the moving image in percent, reached over the whole move and kept afterwards
///       (100 when missing or 0; 100 puts a zoomed image back to its size)
///   [3] 1 = a white flash and a screen shake on every beat (0 when missing)
/// Plays at the Z-damage speed; the controller moves on when the beats end.
/// </summary>
public class DirectionLoseZPlayer : DirectionPlayerBase
{
    private LoseSprite_Menu _loseSpriteMenu;
    private DirectionDisplayEffectProgress _directionDisplayEffectProgress;
    private bool _is_playing;

    /// <summary>一拍の長さ(等速時, 秒)</summary>
    private const float _beat_time = 0.4f;
    private const int _default_strength = 10;
    private const int _default_zoom_percent = 100;

    public DirectionLoseZPlayer(LoseSprite_Menu loseSpriteMenu, DirectionDisplayEffectProgress directionDisplayEffectProgress, ePossibleOperateType possibleOperateType, DirectionPlaySpeed directionPlaySpeed) : base(possibleOperateType, directionPlaySpeed)
    {
        _loseSpriteMenu = loseSpriteMenu;
        _directionDisplayEffectProgress = directionDisplayEffectProgress;
    }

    /// <summary>
    /// 演出再生
    /// </summary>
    public override async void Play(DirectionPlayDataBase directionPlayData)
    {
        float speed = _directionPlaySpeed._z_damage_speed;
        var data = directionPlayData as DirectionLoseZData;
        _is_playing = true;

        int[] param = data._param ?? new int[0];
        int beat_count = GetParam(param, 0, 1);
        if (beat_count < 1) beat_count = 1;
        float strength = GetParam(param, 1, _default_strength);
        int zoom_percent = GetParam(param, 2, _default_zoom_percent);
        if (zoom_percent <= 0) zoom_percent = _default_zoom_percent;
        bool is_flash = GetParam(param, 3, 0) == 1;

        const SpriteManager.PlayerSprite.ePlayerMoveSpriteType moveType = SpriteManager.PlayerSprite.ePlayerMoveSpriteType.Z_DAMAGE;

        _sequence = DOTween.Sequence();

        for (int i = 0; i < beat_count; i++)
        {
            if (is_flash)
            {
                _sequence.AppendCallback(() =>
                {
                    _directionDisplayEffectProgress.DoDisplayFade(hit_fade_start_alpha: 0.5f, hit_fade_end_alpha: 1, _beat_time, speed);
                    _directionDisplayEffectProgress.DoDisplayShakeRandom(0.02f, _beat_time, speed);
                });
            }
            // Appended, so each beat waits for the previous shake to end.
            _sequence.Append(_directionDisplayEffectProgress.ShakeMoveImage(_beat_time, moveType, speed, strength));
        }
        // The zoom runs beside the beats, over the whole move (inserted last, so the beats above
        // were appended from time 0).
        _sequence.Insert(0f, _directionDisplayEffectProgress.ReductionMoveImage(_beat_time * beat_count, moveType, speed, zoom_percent / 100f));
        _sequence.Play();

        await Utility.WaitGeneralProcess(() =>
        {
            return !_sequence.IsActive();
        },
        () =>
        {
            // Completing puts the image back in place and at the requested zoom.
            _sequence.Kill(true);
        });

        _is_playing = false;
    }

    private static int GetParam(int[] param, int index, int default_value)
    {
        return index < param.Length ? param[index] : default_value;
    }

    /// <summary>
    /// 次の演出を準備 (the beats are not cut short by the decision key)
    /// </summary>
    public override void PlayNext()
    {
        return;
    }

    /// <summary>
    /// 再生中か判定する処理
    /// </summary>
    public override bool IsPlay()
    {
        return _is_playing;
    }
}
