/*
 * Stretches the gauge fill and its frame horizontally by the same ratio through their local scale,
 * so the two stay aligned, and keeps each one's vertical scale.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BadStateGauge : GaugeComponent
{
    /// <summary>
    /// スニーキングの状態による伸びるゲージの長さを図る関数
    /// </summary>
    /// <param name="raito">0～1の値</param>
    public void SetGaugeLength(float raito)
    {
        _gaugeImage.rectTransform.localScale = new Vector2(raito, _gaugeImage.rectTransform.localScale.y);
        _gaugeFrameImage.rectTransform.localScale = new Vector2(raito, _gaugeFrameImage.rectTransform.localScale.y);
    }
}
