/*
 * After the base class applies the ratio, the fill sprite is swapped by band: the high sprite at
 * 0.6 and above, the normal sprite from 0.3 up to 0.6, and the low sprite below 0.3. The max-gauge
 * hooks do nothing here.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HideGauge : EstimateGaugeComponent
{
    [SerializeField]
    private RectTransform _gaugeMaxTr;

    private Tween _maxGaugeTween;
    private Vector2 _doScaleSize = new Vector2(1.5f, 1.5f);

    [SerializeField]
    private Sprite _highColorGaugeSprite;
    [SerializeField]
    private Sprite _lowColorGaugeSprite;
    [SerializeField]
    private Sprite _gaugeSprite;

    public override void DoMaxGauge()
    {
    }

    public override void ClearMaxGauge()
    {
    }

    public override void SetGauge(float raito)
    {
        base.SetGauge(raito);

        // Bounds are inclusive at the bottom, so 0.3 gives the normal sprite and 0.29 gives the
        // low one.
        if (raito >= 0.6f)
        {
            _gaugeImage.sprite = _highColorGaugeSprite;
        }
        else if (raito >= 0.3f)
        {
            _gaugeImage.sprite = _gaugeSprite;
        }
        else
        {
            _gaugeImage.sprite = _lowColorGaugeSprite;
        }
    }
}
