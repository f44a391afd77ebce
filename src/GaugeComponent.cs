/*
 * Base gauge that sets an Image's fill from a ratio. When the ratio reaches 1 it shows an optional
 * max image instead, and it offers DoMaxGauge and ClearMaxGauge hooks for subclasses to run
 * effects.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲージパーツ基底クラス
/// </summary>
public class GaugeComponent : MonoBehaviour
{
    [SerializeField]
    protected Image _gaugeImage;
    [SerializeField]
    protected Image _gaugeFrameImage;
    [SerializeField]
    protected Image _gaugeMaxImage;

    /// <summary>
    /// 任意割合でゲージ設定
    /// </summary>
    /// <param name="raito">割合 0.0 ~ 1.0</param>
    public virtual void SetGauge(float raito)
    {
        // Below 1, the max image is hidden and its effect cleared, but only if it is currently
        // active.
        if (raito < 1f)
        {
            if(_gaugeMaxImage != null && _gaugeMaxImage.gameObject.activeSelf)
            {
                _gaugeMaxImage.gameObject.SetActive(false);
                ClearMaxGauge();
            }
            _gaugeImage.fillAmount = raito;
        }
        else
        {
            // At 1 or above with a max image, the fill amount is left at its previous value.
            // DoMaxGauge runs on every such call, even when the max image is already shown.
            if (_gaugeMaxImage != null)
            {
                _gaugeMaxImage.gameObject.SetActive(true);
                DoMaxGauge();
            }
            else
            {
                _gaugeImage.fillAmount = 1f;
            }
        }
    }

    /// <summary>
    /// ゲージ最大値時の演出開始
    /// </summary>
    public virtual void DoMaxGauge() { }

    /// <summary>
    /// ゲージ最大値時の演出終了
    /// </summary>
    public virtual void ClearMaxGauge() { }
}
