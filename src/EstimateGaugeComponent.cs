/*
 * Extends the base gauge with a blinking preview bar that shows how far a pending change would
 * move the main gauge. SetEstimateGauge anchors the preview at the current fill edge: a positive
 * estimate grows to the right and is capped at the full gauge, while a negative estimate grows to
 * the left and is capped at the current fill. When the combined value reaches full and a max image
 * exists, the max effect is shown and the preview is hidden. The blink tween is stored in a field,
 * so it is started at most once and stays running until ClearBlinkEstimate kills it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 見積用のゲージパーツ
/// </summary>
public class EstimateGaugeComponent : GaugeComponent
{
    [SerializeField]
    private Image _estimateGaugeImage;
    [SerializeField]
    private RectTransform _encountRect;
    [SerializeField]
    private RectTransform _encountEstimateRect;

    [SerializeField]
    private CanvasGroup _encountEstimateCanvasGroup;

    /// <summary>
    /// Holds the running blink tween so that repeated estimate updates do not start overlapping
    /// blinks.
    /// </summary>
    private Tween _blinkEstimateTween;

    /// <summary>
    /// raito is the current fill and estimate_raito the signed change to preview. The preview is
    /// placed using _gaugeImage.fillAmount, not raito, so the main gauge should already show raito,
    /// for example through SetGauge, before this is called.
    /// </summary>
    public void SetEstimateGauge(float raito, float estimate_raito)
    {
        float total = raito + estimate_raito;
        total = total > 1f ? 1f : total;

        if (estimate_raito > 0f)
        {
            _encountEstimateRect.pivot = new Vector2(0, 0.5f);
            _estimateGaugeImage.fillOrigin = (int)Image.OriginHorizontal.Left;

            // ゲージの上限値を超えたら
            if (total >= 1f)
            {
                // ゲージがはみ出す分を差し引く
                estimate_raito -= raito + estimate_raito - 1f;
            }

            _estimateGaugeImage.fillAmount = (float)estimate_raito;
            // The x offset is the current fill times the bar width. With fill 0.4 on a 200-unit
            // bar, the preview starts at 80.
            var estimatePivot = new Vector2(_gaugeImage.fillAmount * _encountRect.sizeDelta.x, 0);
            _encountEstimateRect.anchoredPosition = estimatePivot;

            BlinkEstimateGauge();
        }
        else if (estimate_raito < 0f)
        {
            _encountEstimateRect.pivot = new Vector2(1f, 0.5f);
            _estimateGaugeImage.fillOrigin = (int)Image.OriginHorizontal.Right;

            estimate_raito = -estimate_raito;
            // A loss cannot exceed what is currently filled. For example, raito 0.3 and estimate
            // −0.5 show a preview of 0.3 that reaches back to the left edge.
            estimate_raito = (estimate_raito > raito) ? raito : estimate_raito;

            _estimateGaugeImage.fillAmount = (float)estimate_raito;
            var estimatePivot = new Vector2(_gaugeImage.fillAmount * _encountRect.sizeDelta.x, 0);
            _encountEstimateRect.anchoredPosition = estimatePivot;

            BlinkEstimateGauge();
        }
        else
        {
            // A zero estimate only clears the preview fill. A running blink continues until
            // ClearBlinkEstimate is called.
            _estimateGaugeImage.fillAmount = 0f;
        }

        if (_gaugeMaxImage != null)
        {
            if (total >= 1f)
            {
                if (_gaugeImage != _gaugeMaxImage.gameObject.activeSelf)
                {
                    _gaugeMaxImage.gameObject.SetActive(true);
                    DoMaxGauge();
                }
                // At full, the preview fill is cleared even if it was just set above, so only the
                // max image shows the full state.
                _estimateGaugeImage.fillAmount = 0f;
            }
            else
            {
                if (_gaugeImage == _gaugeMaxImage.gameObject.activeSelf)
                {
                    _gaugeMaxImage.gameObject.SetActive(false);
                    ClearMaxGauge();
                }
            }
        }
    }

    /// <summary>
    /// 見積ゲージの点滅を開始する
    /// </summary>
    private void BlinkEstimateGauge()
    {
        // A new tween is created only when none exists or the previous one is no longer active.
        if (_blinkEstimateTween == null || !_blinkEstimateTween.IsActive())
        {
            _blinkEstimateTween = UITween.DoBlink(_encountEstimateCanvasGroup, 0f, 1f, -1, Ease.InOutSine);
        }
    }

    /// <summary>
    /// 見積ゲージの点滅を解除する
    /// </summary>
    public void ClearBlinkEstimate()
    {
        // Nothing happens if no blink is active. The tween is killed without resetting the canvas
        // group's alpha in this code.
        if (_blinkEstimateTween == null || !_blinkEstimateTween.IsActive())
        {
            return;
        }

        _blinkEstimateTween.Kill();
    }
}
