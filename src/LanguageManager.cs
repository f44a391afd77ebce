using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

/// <summary>
/// Holds the current language and hands every text request to that language's translator. The
/// language is switched through SetLanguageType, which also selects the Localization locale that
/// FontManager follows.
/// </summary>
public class LanguageManager : SingletonMonobehaviour<LanguageManager>
{
    /// <summary>
    /// The value is what UserSaveData._languageType stores. The system window steps it 0..2 and lists
    /// the cases, and its label ids (20000, 20001, 20002), as JAPANESE, ENGLISH, CHINESE, so Japanese,
    /// the game's own language, is 0.
    /// </summary>
    public enum eLanguageType
    {
        JAPANESE = 0,
        ENGLISH = 1,
        CHINESE = 2,
        MAX
    }

    public enum eLanguageTextType
    {
        SYSTEM_TEXT,
        SKILL_NAME_TEXT,
        CARD_EFFECT_TEXT,
        SNEAKING_TALK_EVENT_TEXT,
        LOSE_TALK_EVENT_TEXT,
        PREPARE_TALK_EVENT_TEXT,
        CHARACTER_NAME_TEXT,
        SKILL_EFFECT_TEXT,
        BAD_STATE_ICON_TEXT,
        TUTORIAL_TEXT,
        HELP_TITLE_TEXT,
        HELP_HEADER_TEXT,
        HELP_TEXT,
        PREPARE_BUTTON_NAME_TEXT,
        PLAY_TIME_TEXT,
        MAX
    }

    /// <summary> Locale codes as FontManager reads them. </summary>
    private static readonly Dictionary<eLanguageType, string> _localeCodes = new Dictionary<eLanguageType, string>()
    {
        { eLanguageType.JAPANESE, "ja" },
        { eLanguageType.ENGLISH, "en" },
        { eLanguageType.CHINESE, "zh-Hans" },
    };

    public eLanguageType _languageType { get; private set; } = eLanguageType.JAPANESE;

    private Dictionary<eLanguageType, ITranslator> _translators;

    /// <summary> One locale object per language, so selecting the current language again changes nothing. </summary>
    private Dictionary<eLanguageType, Locale> _locales = new Dictionary<eLanguageType, Locale>();

    /// <summary>
    /// Builds the three translators and takes the language from the user data. At boot the user data
    /// is loaded after this runs, so the language stays as it is until SystemWindow_Menu.Initialize
    /// applies the saved one through SetLanguageType.
    /// </summary>
    public void Initialize()
    {
        _translators = new Dictionary<eLanguageType, ITranslator>()
        {
            { eLanguageType.JAPANESE, new JapaneseLanguageTranslator() },
            { eLanguageType.ENGLISH, new EnglishLanguageTranslator() },
            { eLanguageType.CHINESE, new ChineseLanguageTranslator() },
        };

        foreach (ITranslator translator in _translators.Values)
        {
            translator.Initialize();
        }

        GameDataManager gameDataManager = SingletonMonobehaviour<GameDataManager>.instance;
        if (gameDataManager != null && gameDataManager._userData != null)
        {
            _languageType = gameDataManager._userData._languageType;
        }

        SelectLocale(_languageType);
    }

    /// <summary>
    /// The text of a kind and id in the current language; args fill the placeholders &lt;X1&gt;.. of
    /// system texts.
    /// </summary>
    public string GetLanguageText(eLanguageTextType languageTextType, int id, params object[] args)
    {
        if (_translators == null)
        {
            Initialize();
        }

        return _translators[_languageType].GetText(languageTextType, id, args);
    }

    /// <summary> Switches the language, and the locale with it. </summary>
    public async UniTask SetLanguageType(eLanguageType languageType)
    {
        _languageType = languageType;

        SelectLocale(languageType);
    }

    private void SelectLocale(eLanguageType languageType)
    {
        if (!_localeCodes.TryGetValue(languageType, out string code)) return;

        if (!_locales.TryGetValue(languageType, out Locale locale))
        {
            locale = Locale.CreateLocale(code);
            _locales.Add(languageType, locale);
        }

        LocalizationSettings.SelectedLocale = locale;
    }
}
