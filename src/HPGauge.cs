/*
 * Changes the HP bar's sprite by ratio on top of the base fill logic: from 0.5 up it uses the
 * normal sprite, above 0.25 up to 0.5 the half sprite, and 0.25 or below the quarter sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPGauge : GaugeComponent
{
    [SerializeField]
    private Sprite _HPGaugeSprite;
    [SerializeField]
    private Sprite _halfHPGaugeSprite;
    [SerializeField]
    private Sprite _quarterHPGaugeSprite;

    public override void SetGauge(float raito)
    {
        base.SetGauge(raito);

        // Example: 0.5 gives the normal sprite, 0.3 gives the half sprite, and exactly 0.25 gives
        // the quarter sprite.
        if(raito >= 0.5f)
        {
            _gaugeImage.sprite = _HPGaugeSprite;
        }
        else if(raito > 0.25f)
        {
            _gaugeImage.sprite = _halfHPGaugeSprite;
        }
        else
        {
            _gaugeImage.sprite = _quarterHPGaugeSprite;
        }
    }
}
