using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 画面演出の制御: the screen effects that the Z-damage, peek, struggle, fade and lose directions
/// put into their sequences. Made by each part (Sneaking, Talk, Lose) and given, in Initialize:
///   - the white-out canvas group (PartController) for the hit flashes,
///   - the transforms that make up "the screen" for the screen shakes (Sneaking: battle enemies,
///     background, player sprite; Lose: the lose sprite menu; Talk: none),
///   - the move images indexed by SpriteManager.PlayerSprite.ePlayerMoveSpriteType (Sneaking: the
///     player's two move sprites; Lose: the lose menu's moving image as Z_DAMAGE; Talk: none),
///   - a dummy transform (PartController), which stands in for a missing screen or move image so
///     that an effect still takes its time in the caller's sequence.
/// Every duration is divided by speed (the direction play speed multiplier). Each method returns
/// the effect as a tween that plays at once when left alone, or at its place when the caller
/// appends, joins or inserts it into a Sequence. The black screen fades use PartController's
/// black-out canvas group.
/// </summary>
public class DirectionDisplayEffectProgress
{
    private CanvasGroup _whiteOutCanvasGroup;
    private Transform[] _displayTrs;
    private RectTransform[] _moveImageRects;
    private Transform _dummyTr;

    /// <summary>Shakes per second of shaking (DOTween's vibrato).</summary>
    private const float _shake_vibrato = 20f;

    /// <summary>DoDisplayShakeBeside: length at speed 1, swing width in pixels, swings.</summary>
    private const float _shake_beside_time = 0.5f;
    private const float _shake_beside_strength = 30f;
    private const int _shake_beside_count = 6;

    /// <summary>How long a fade-in waits for its key at most (practically: until the key).</summary>
    private const float _key_wait_time_limit = 3600f;

    /// <summary>Shakes that have started and not ended; KillShakeTween stops them.</summary>
    private List<Sequence> _runningShakes = new List<Sequence>();

    /// <summary>The newest flash that has started; an older one stops writing the alpha.</summary>
    private Sequence _currentFlash;

    /// <summary>Running shrink tweens per move image type; ClearScaleMoveImage stops them.</summary>
    private Dictionary<SpriteManager.PlayerSprite.ePlayerMoveSpriteType, List<Tween>> _scaleTweens = new Dictionary<SpriteManager.PlayerSprite.ePlayerMoveSpriteType, List<Tween>>();

    /// <summary>Shake offsets; its own generator, so effects do not move the game's random numbers.</summary>
    private System.Random _random = new System.Random(0);

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="whiteOutCanvasGroup">画面を白くするキャンバスグループ</param>
    /// <param name="displayTrs">画面揺れの対象(null可)</param>
    /// <param name="moveImageRects">演出用立ち絵(ePlayerMoveSpriteType順, null可)</param>
    /// <param name="dummyTr">対象がない時の代わり</param>
    public void Initialize(CanvasGroup whiteOutCanvasGroup, Transform[] displayTrs, RectTransform[] moveImageRects, Transform dummyTr)
    {
        _whiteOutCanvasGroup = whiteOutCanvasGroup;
        _displayTrs = displayTrs ?? new Transform[0];
        _moveImageRects = moveImageRects ?? new RectTransform[0];
        _dummyTr = dummyTr;

        _runningShakes.Clear();
        _currentFlash = null;
        _scaleTweens.Clear();

        if (_whiteOutCanvasGroup != null)
        {
            _whiteOutCanvasGroup.alpha = 0f;
        }
    }

    #region 画面フラッシュ

    /// <summary>
    /// 画面を白く光らせる: the white-out goes to hit_fade_start_alpha, moves to hit_fade_end_alpha in
    /// the first half of the time and clears to 0 in the second half (when the end alpha is already
    /// 0 it stays clear). A newer flash takes over from an older one; a flash killed half way
    /// leaves the screen clear.
    /// </summary>
    public Tween DoDisplayFade(float hit_fade_start_alpha, float hit_fade_end_alpha, float duration, float speed)
    {
        float time = ScaleTime(duration, speed);
        Sequence flash = DOTween.Sequence();
        flash.AppendInterval(time);

        bool is_started = false;
        flash.OnUpdate(() =>
        {
            if (!is_started)
            {
                is_started = true;
                _currentFlash = flash;
            }
            if (_currentFlash != flash || _whiteOutCanvasGroup == null) return;

            float rate = flash.ElapsedPercentage();
            float alpha = rate < 0.5f
                ? Mathf.Lerp(hit_fade_start_alpha, hit_fade_end_alpha, rate * 2f)
                : Mathf.Lerp(hit_fade_end_alpha, 0f, (rate - 0.5f) * 2f);
            _whiteOutCanvasGroup.alpha = Mathf.Clamp(alpha, 0f, 1f);
        });
        flash.OnKill(() =>
        {
            if (_currentFlash != flash) return;
            _currentFlash = null;
            if (_whiteOutCanvasGroup != null)
            {
                _whiteOutCanvasGroup.alpha = 0f;
            }
        });

        return flash;
    }

    #endregion

    #region 画面揺れ

    /// <summary>
    /// 画面をランダムに揺らす: the screen transforms shake in random directions, the swing starting
    /// at random_direction × screen height and dying away over the time.
    /// </summary>
    public Tween DoDisplayShakeRandom(float random_direction, float duration, float speed)
    {
        float strength = random_direction * Screen.height;
        float time = ScaleTime(duration, speed);
        Vector3[] points = CreateRandomShakePoints(time, new Vector3(strength, strength, 0f));

        return CreateShake(GetDisplayTargets(), time, points);
    }

    /// <summary>
    /// 画面を横に揺らす (struggle): the screen swings left and right, narrowing each time.
    /// </summary>
    public Tween DoDisplayShakeBeside(float speed)
    {
        float time = ScaleTime(_shake_beside_time, speed);

        // Rest, then alternate sides with a narrowing swing, then rest.
        Vector3[] points = new Vector3[_shake_beside_count + 2];
        points[0] = Vector3.zero;
        for (int i = 1; i <= _shake_beside_count; i++)
        {
            float side = i % 2 == 1 ? 1f : -1f;
            float decay = 1f - (i - 1) / (float)_shake_beside_count;
            points[i] = new Vector3(side * _shake_beside_strength * decay, 0f, 0f);
        }
        points[_shake_beside_count + 1] = Vector3.zero;

        return CreateShake(GetDisplayTargets(), time, points);
    }

    /// <summary>
    /// 演出用立ち絵を揺らす: the move image of the type shakes in random directions by up to
    /// strength pixels, dying away over the time.
    /// </summary>
    public Tween ShakeMoveImage(float duration, SpriteManager.PlayerSprite.ePlayerMoveSpriteType moveSpriteType, float speed, float strength)
    {
        float time = ScaleTime(duration, speed);
        Vector3[] points = CreateRandomShakePoints(time, new Vector3(strength, strength, 0f));

        return CreateShake(GetMoveImageTargets(moveSpriteType), time, points);
    }

    /// <summary>
    /// 揺れを止める: every shake that is playing on its own stops and puts its transforms back.
    /// A shake inside a Sequence belongs to that Sequence and keeps playing (as in DOTween).
    /// </summary>
    public void KillShakeTween()
    {
        Sequence[] shakes = _runningShakes.ToArray();
        foreach (Sequence shake in shakes)
        {
            shake.Kill();
        }
    }

    /// <summary>
    /// A shake as a timer whose update places the targets: the offset runs through the points
    /// (evenly spread over the time, first and last at rest), added on top of wherever the targets
    /// are, so a sprite change during the shake is kept. When it ends or is killed, the offset is
    /// taken off again.
    /// </summary>
    private Sequence CreateShake(Transform[] targets, float time, Vector3[] points)
    {
        Sequence shake = DOTween.Sequence();
        shake.AppendInterval(time);

        Vector3 applied = Vector3.zero;
        bool is_started = false;

        shake.OnUpdate(() =>
        {
            if (!is_started)
            {
                is_started = true;
                _runningShakes.Add(shake);
            }
            Vector3 offset = EvaluatePoints(points, shake.ElapsedPercentage());
            MoveTargets(targets, offset - applied);
            applied = offset;
        });
        shake.OnKill(() =>
        {
            MoveTargets(targets, -applied);
            applied = Vector3.zero;
            _runningShakes.Remove(shake);
        });

        return shake;
    }

    private static void MoveTargets(Transform[] targets, Vector3 delta)
    {
        if (delta == Vector3.zero) return;
        foreach (Transform target in targets)
        {
            if (target == null) continue;
            target.localPosition = target.localPosition + delta;
        }
    }

    /// <summary>
    /// Random shake points: one per 1/_shake_vibrato seconds, each axis within ±strength, the
    /// swing shrinking to nothing at the end (DOTween's shake with fade out).
    /// </summary>
    private Vector3[] CreateRandomShakePoints(float time, Vector3 strength)
    {
        int count = System.Math.Max(2, (int)System.Math.Round(time * _shake_vibrato));
        Vector3[] points = new Vector3[count + 1];
        points[0] = Vector3.zero;
        for (int i = 1; i < count; i++)
        {
            float decay = 1f - i / (float)count;
            points[i] = new Vector3(
                RandomSigned() * strength.x * decay,
                RandomSigned() * strength.y * decay,
                0f);
        }
        points[count] = Vector3.zero;
        return points;
    }

    private float RandomSigned()
    {
        return (float)(_random.NextDouble() * 2.0 - 1.0);
    }

    private static Vector3 EvaluatePoints(Vector3[] points, float rate)
    {
        if (points.Length < 2) return Vector3.zero;
        float position = Mathf.Clamp(rate, 0f, 1f) * (points.Length - 1);
        int index = System.Math.Min((int)position, points.Length - 2);
        float t = position - index;
        return points[index] + (points[index + 1] - points[index]) * t;
    }

    #endregion

    #region 演出用立ち絵の縮小

    /// <summary>
    /// 演出用立ち絵を縮小する: the move image of the type scales to scale (1 puts it back) over the
    /// time, and keeps that scale until ClearScaleMoveImage.
    /// </summary>
    public Tween ReductionMoveImage(float duration, SpriteManager.PlayerSprite.ePlayerMoveSpriteType moveSpriteType, float speed, float scale)
    {
        float time = ScaleTime(duration, speed);
        Transform[] targets = GetMoveImageTargets(moveSpriteType);

        Sequence reduction = DOTween.Sequence();
        foreach (Transform target in targets)
        {
            reduction.Insert(0f, target.DOScale(scale, time).SetEase(Ease.OutQuad));
        }
        // Keeps its length even with nothing to scale.
        if (reduction.Duration(false) < time)
        {
            reduction.AppendInterval(time - reduction.Duration(false));
        }

        if (!_scaleTweens.TryGetValue(moveSpriteType, out List<Tween> tweens))
        {
            tweens = new List<Tween>();
            _scaleTweens.Add(moveSpriteType, tweens);
        }
        tweens.Add(reduction);
        reduction.OnKill(() => tweens.Remove(reduction));

        return reduction;
    }

    /// <summary>
    /// 演出用立ち絵の縮小を戻す: stops the running shrinks of the type and puts its scale back to 1.
    /// </summary>
    public void ClearScaleMoveImage(SpriteManager.PlayerSprite.ePlayerMoveSpriteType moveSpriteType)
    {
        if (_scaleTweens.TryGetValue(moveSpriteType, out List<Tween> tweens))
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.Kill();
            }
        }

        RectTransform moveImage = GetMoveImage(moveSpriteType);
        if (moveImage != null)
        {
            moveImage.localScale = Vector3.one;
        }
    }

    #endregion

    #region 黒画面

    /// <summary>
    /// 黒画面を明ける: the black screen clears over the time.
    /// </summary>
    public Sequence DoDisplayFadeOut(float fade_time, float speed)
    {
        float time = ScaleTime(fade_time, speed);
        Sequence sequence = DOTween.Sequence();

        CanvasGroup blackOut = GetBlackOutCanvasGroup();
        if (blackOut != null)
        {
            sequence.Append(blackOut.DOFade(0f, time).SetEase(Ease.Linear));
        }
        else
        {
            sequence.AppendInterval(time);
        }

        return sequence;
    }

    /// <summary>
    /// 黒画面にする: the screen goes black over the time; for a real key (not MAX, which stands for
    /// none) the sequence then holds until that key is pressed (MenuInput.CheckPressButton, so the
    /// talk's auto-advance passes the decision key).
    /// </summary>
    public Sequence DoDisplayFadeIn(MenuInput.eKeyType keyType, float fade_time, float speed)
    {
        float time = ScaleTime(fade_time, speed);
        Sequence sequence = DOTween.Sequence();

        CanvasGroup blackOut = GetBlackOutCanvasGroup();
        if (blackOut != null)
        {
            sequence.Append(blackOut.DOFade(1f, time).SetEase(Ease.Linear));
        }
        else
        {
            sequence.AppendInterval(time);
        }

        bool is_wait_key = keyType >= MenuInput.eKeyType.LEFT_ARROW && keyType < MenuInput.eKeyType.MAX;
        if (!is_wait_key) return sequence;

        bool is_black = false;
        bool is_pressed = false;
        sequence.AppendCallback(() => { is_black = true; });
        sequence.AppendInterval(_key_wait_time_limit);
        sequence.OnUpdate(() =>
        {
            if (!is_black || is_pressed) return;
            if (!SingletonMonobehaviour<MenuInput>.instance.CheckPressButton(keyType)) return;
            is_pressed = true;
            sequence.Kill(true);
        });

        return sequence;
    }

    private CanvasGroup GetBlackOutCanvasGroup()
    {
        PartController partController = SingletonMonobehaviour<PartController>.instance;
        return partController == null ? null : partController.blackOutCanvasGroup;
    }

    #endregion

    #region 対象

    private Transform[] GetDisplayTargets()
    {
        List<Transform> targets = new List<Transform>();
        foreach (Transform tr in _displayTrs)
        {
            if (tr != null) targets.Add(tr);
        }
        if (targets.Count == 0 && _dummyTr != null)
        {
            targets.Add(_dummyTr);
        }
        return targets.ToArray();
    }

    private RectTransform GetMoveImage(SpriteManager.PlayerSprite.ePlayerMoveSpriteType moveSpriteType)
    {
        int index = (int)moveSpriteType;
        if (_moveImageRects == null || index < 0 || index >= _moveImageRects.Length) return null;
        return _moveImageRects[index];
    }

    private Transform[] GetMoveImageTargets(SpriteManager.PlayerSprite.ePlayerMoveSpriteType moveSpriteType)
    {
        RectTransform moveImage = GetMoveImage(moveSpriteType);
        if (moveImage != null) return new Transform[] { moveImage };
        if (_dummyTr != null) return new Transform[] { _dummyTr };
        return new Transform[0];
    }

    #endregion

    private static float ScaleTime(float time, float speed)
    {
        if (speed <= 0f) speed = 1f;
        return Mathf.Max(0f, time) / speed;
    }
}
