/*
 * Static helpers that wrap DOTween animations on UI objects. The plain variants return the tween
 * and leave control to the caller. The Wait variants request a new OTHER token from
 * AsyncTokenManager, then await Utility.WaitGeneralProcess until the tween is no longer active or
 * has completed. They pass along a callback that kills the tween with completion. Looping and
 * blinking helpers register OnKill callbacks that restore scale, alpha, position or colour, so
 * killing them leaves the object in a fixed state. PartController uses DoFadeWait for its
 * black-out transitions.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;

public class UITween
{
    /// <summary>
    /// 非アクティブにしたときのアルファを戻す
    /// </summary>
    public static void InActiveAlpha(CanvasGroup canvasGroup)
    {
        // Sets the alpha straight to 0, with no tween.
        canvasGroup.alpha = 0;
    }

    /// <summary>
    /// スケールを戻す
    /// </summary>
    public static void UndoScale(RectTransform rectTransform)
    {
        // Resets the scale to one, not to any earlier scale.
        rectTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// アルファ調整アニメーション
    /// </summary>
    public static Tween DoFade(CanvasGroup canvasGroup, float alpha, float time, Ease ease)
    {
        // Returns without waiting; the caller owns the tween.
        return canvasGroup.DOFade(alpha, time).SetEase(ease);
    }

    /// <summary>
    /// 移動アニメーション
    /// </summary>
    public static Tween DoMove(RectTransform rectTransform, Vector2 endPos, float time, Ease ease)
    {
        // Tweens anchoredPosition, unlike DoLocalMove, which tweens localPosition.
        return rectTransform.DOAnchorPos(endPos, time).SetEase(ease);
    }

    /// <summary>
    /// 移動アニメーション
    /// </summary>
    public static Tween DoLocalMove(RectTransform rectTransform, Vector2 endPos, float time, Ease ease)
    {
        return rectTransform.DOLocalMove(endPos, time).SetEase(ease);
    }

    /// <summary>
    /// 回転アニメーション
    /// </summary>
    public static Tween DoRotate(RectTransform rectTransform, Vector3 endRotate, float time, Ease ease)
    {
        return rectTransform.DORotate(endRotate, time).SetEase(ease);
    }

    /// <summary>
    /// 拡縮アニメーション
    /// </summary>
    public static Tween DoScale(RectTransform rectTransform, Vector3 endScale, float time, Ease ease)
    {
        return rectTransform.DOScale(endScale, time).SetEase(ease);
    }

    /// <summary>
    /// 拡縮アニメーションのループ
    /// </summary>
    public static Tween DoScaleLoop(RectTransform rectTransform, Vector3 endScale, float time, Ease ease)
    {
        // A loop count of -1 with Yoyo makes the object grow to endScale and shrink back endlessly
        // until the tween is killed.
        Tween tween = rectTransform.DOScale(endScale, time).SetEase(ease).SetLoops(-1, LoopType.Yoyo);

        // When killed, the scale resets to one rather than to the scale it had before.
        tween.OnKill(() =>
        {
            UndoScale(rectTransform);
        });

        return tween;
    }

    /// <summary>
    /// アルファ調整アニメーションを待機有りで実行
    /// </summary>
    public static async UniTask DoFadeWait(CanvasGroup canvasGroup, float alpha, float time, Ease ease)
    {
        // Requests a new OTHER token; the returned value is not stored.
        SingletonMonobehaviour<AsyncTokenManager>.instance.GetNewToken(AsyncTokenManager.eTokenType.OTHER);

        Tweener tween = canvasGroup.DOFade(alpha, time).SetEase(ease);

        // The wait ends when the tween completes or is killed elsewhere. The callback kills with
        // complete set to true, which jumps the alpha to its final value.
        await Utility.WaitGeneralProcess(() => { return !tween.IsActive() || tween.IsComplete(); }, () =>
        {
            tween.Kill(true);
        });
    }

    /// <summary>
    /// 移動アニメーションを待機有りで実行
    /// </summary>
    public static async UniTask DoMoveWait(RectTransform rectTransform, Vector2 endPos, float time, Ease ease)
    {
        SingletonMonobehaviour<AsyncTokenManager>.instance.GetNewToken(AsyncTokenManager.eTokenType.OTHER);

        Tweener tween = rectTransform.DOAnchorPos(endPos, time).SetEase(ease);

        // Uses the same wait condition as DoFadeWait; the kill callback completes the move first.
        await Utility.WaitGeneralProcess(() => { return !tween.IsActive() || tween.IsComplete(); }, () =>
        {
            tween.Kill(true);
        });
    }

    /// <summary>
    /// 回転アニメーションを待機有りで実行
    /// </summary>
    public static async UniTask DoRotateWait(RectTransform rectTransform, Vector3 endRotate, float time, Ease ease)
    {
        SingletonMonobehaviour<AsyncTokenManager>.instance.GetNewToken(AsyncTokenManager.eTokenType.OTHER);

        Tweener tween = rectTransform.DORotate(endRotate, time).SetEase(ease);

        // Uses the same wait condition as DoFadeWait; the kill callback completes the rotation
        // first.
        await Utility.WaitGeneralProcess(() => { return !tween.IsActive() || tween.IsComplete(); }, () =>
        {
            tween.Kill(true);
        });
    }

    /// <summary>
    /// 拡縮アニメーションを待機有りで実行
    /// </summary>
    public static async UniTask DoScaleWait(RectTransform rectTransform, Vector3 endScale, float time, Ease ease)
    {
        SingletonMonobehaviour<AsyncTokenManager>.instance.GetNewToken(AsyncTokenManager.eTokenType.OTHER);

        Tweener tween = rectTransform.DOScale(endScale, time).SetEase(ease);

        // Uses the same wait condition as DoFadeWait; the kill callback completes the scale first.
        await Utility.WaitGeneralProcess(() => { return !tween.IsActive() || tween.IsComplete(); }, () =>
        {
            tween.Kill(true);
        });
    }

    /// <summary>
    /// 点滅アニメーション
    /// </summary>
    public static Tween DoBlink(CanvasGroup canvasGroup, float end_value, float time, int yoyo_count, Ease ease)
    {
        // Each one-way leg lasts time / (|yoyo_count| * 2). Example: time 1 with yoyo_count 2
        // gives 0.25 seconds per leg over two legs. With yoyo_count -1 the tween loops endlessly,
        // with legs of time / 2.
        float speed = time / (Mathf.Abs(yoyo_count) * 2);

        // Killing the tween restores alpha to 1, whatever the alpha was before it started.
        return canvasGroup.DOFade(end_value, speed).SetEase(ease).SetLoops(yoyo_count, LoopType.Yoyo).OnKill(() =>
        {
            canvasGroup.alpha = 1;
        });
    }

    /// <summary>
    /// 複数のUIオブジェクトを同時に点滅
    /// </summary>
    public static Sequence BulkBlink(List<CanvasGroup> canvasGroups, float end_value, float time, int yoyo_count, Ease ease)
    {
        Sequence sequence = DOTween.Sequence();

        // The first tween is appended and the rest are joined, so all groups blink together. Each
        // is a single-leg DoBlink lasting time / 2, and the whole sequence then yoyos yoyo_count
        // times. An empty list gives an empty sequence.
        for (int i = 0; i < canvasGroups.Count; i++)
        {
            if (i == 0)
            {
                sequence.Append(DoBlink(canvasGroups[i], end_value, time, 1, ease));
            }
            else
            {
                sequence.Join(DoBlink(canvasGroups[i], end_value, time, 1, ease));
            }
        }

        // Killing the sequence sets every group's alpha back to 1.
        sequence.SetLoops(yoyo_count, LoopType.Yoyo).OnKill(() => {

            for (int i = 0; i < canvasGroups.Count; i++)
            {
                canvasGroups[i].alpha = 1;
            }
        });

        return sequence;
    }

    /// <summary>
    /// 複数のUIオブジェクトを同時に点滅(色の指定あり)
    /// </summary>
    public static Sequence BulkColorBlink(Image[] images, float time, int yoyo_count, Color color)
    {
        Sequence sequence = DOTween.Sequence();

        // All images tween to the given colour in parallel, each over the full time.
        for (int i = 0; i < images.Length; i++)
        {
            if (i == 0)
            {
                sequence.Append(images[i].DOColor(color, time));
            }
            else
            {
                sequence.Join(images[i].DOColor(color, time));
            }
        }

        // Killing the sequence sets every image to white, not back to its original colour.
        sequence.SetLoops(yoyo_count, LoopType.Yoyo).OnKill(() =>
        {

            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = Color.white;
            }
        });

        return sequence;
    }

    /// <summary>
    /// Sprite移動アニメーション
    /// </summary>
    public static Tween DoShakeSprite(RectTransform rectTransform, Vector2 endValue, float time, int  loop_count)
    {
        // The start position is captured before the tween begins and restored when it is killed.
        // endValue is an absolute anchored position, not an offset.
        Vector2 originPos = rectTransform.anchoredPosition;

        return rectTransform.DOAnchorPos(endValue, time).SetLoops(loop_count,LoopType.Yoyo).OnKill(() =>
        {
            rectTransform.anchoredPosition = originPos;
        });
    }

    /// <summary>
    /// Spriteを拡大
    /// </summary>
    public static Tween DoZoomInSprite(RectTransform rectTransform)
    {
        // Scales to a fixed 1.3 over 0.1 seconds. Unlike the looping helpers, there is no OnKill
        // reset.
        return rectTransform.DOScale(new Vector2(1.3f, 1.3f), 0.1f);
    }

    /// <summary>
    /// Spriteを縮小
    /// </summary>
    public static Tween DoZoomOutSprite(RectTransform rectTransform)
    {
        // Scales to a fixed 0.8 over 0.1 seconds, with no reset when killed.
        return rectTransform.DOScale(new Vector2(0.8f, 0.8f), 0.1f);
    }
}
