/// <summary>
/// A language's texts: LanguageManager keeps one per language and hands GetLanguageText to the current
/// one. Initialize must run before GetText.
/// </summary>
public interface ITranslator
{
    void Initialize();

    string GetText(LanguageManager.eLanguageTextType languageTextType, int id, object[] args);
}
