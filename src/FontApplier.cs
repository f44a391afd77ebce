/*
 * Keeps this TextMeshProUGUI's font in step with FontManager.CurrentFont. The font is applied on
 * enable and again on each OnFontChanged event while enabled, so a change made while disabled is
 * picked up on the next enable.
 */
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class FontApplier : MonoBehaviour
{
    private TextMeshProUGUI _tmpComponent;

    void Awake()
    {
        _tmpComponent = GetComponent<TextMeshProUGUI>();
    }

    void OnEnable()
    {
        FontManager.OnFontChanged += ApplyCurrentFont;

        ApplyCurrentFont();
    }

    void OnDisable()
    {
        FontManager.OnFontChanged -= ApplyCurrentFont;
    }

    private void ApplyCurrentFont()
    {
        // A null CurrentFont leaves the existing font in place.
        if (_tmpComponent != null && FontManager.CurrentFont != null)
        {
            _tmpComponent.font = FontManager.CurrentFont;
        }
    }
}
