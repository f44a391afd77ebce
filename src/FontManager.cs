/*
 * Chooses a TextMeshPro font asset from the selected locale and publishes it through static
 * members. Awake subscribes to locale changes and applies the locale that is already selected, if
 * there is one. UpdateCurrentFont maps the locale code to one of three serialized fonts and raises
 * OnFontChanged only when the chosen font actually differs from CurrentFont.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

/// <summary>
/// 言語に応じてフォントを切り替え
/// </summary>
public class FontManager : MonoBehaviour
{
    [Header("言語別フォントアセット")]
    [SerializeField] private TMP_FontAsset japaneseFont;
    [SerializeField] private TMP_FontAsset englishFont;
    [SerializeField] private TMP_FontAsset chineseSimplifiedFont;
    
    /// <summary>
    /// This is static, so it is shared by all instances and readable without a reference to the
    /// manager.
    /// </summary>
    public static TMP_FontAsset CurrentFont { get; private set; }
    /// <summary>
    /// Listeners should read CurrentFont when this fires. It is raised only on a real change of
    /// font.
    /// </summary>
    public static event System.Action OnFontChanged;
    
    private void Awake()
    {
        // 言語変更イベントの購読
        LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;
        
        // 既に言語がセットされている場合、初期化時に適用する
        if (LocalizationSettings.SelectedLocale != null)
        {
            UpdateCurrentFont(LocalizationSettings.SelectedLocale);
        }
    }
    
    private void OnLocaleChanged(Locale locale)
    {
        UpdateCurrentFont(locale);
    }
    
    private void UpdateCurrentFont(Locale locale)
    {
        TMP_FontAsset newFont = null;
        
        // "ja" selects the Japanese font and "zh-Hans", "zh-CN" or "zh" select Simplified Chinese.
        // Every other code, including other Chinese variants such as "zh-Hant", falls back to the
        // English font.
        switch (locale.Identifier.Code)
        {
            case "ja":
                newFont = japaneseFont;
                break;
            case "zh-Hans":
            case "zh-CN":
            case "zh":
                newFont = chineseSimplifiedFont;
                break;
            default:
                newFont = englishFont;
                break;
        }
        
        if (CurrentFont != newFont)
        {
            CurrentFont = newFont;
            OnFontChanged?.Invoke();
        }
    }
}
