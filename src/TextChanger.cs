using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Turns master-data text into what the text boxes show.
/// Rules of the stored text: a line break is a newline or the two characters "\n" (as text kept
/// from a sheet holds it); in a message each line is one page of the message window. Emphasis is
/// written &lt;em&gt;...&lt;/em&gt; and shown in the highlight colour; any other tag is TextMeshPro's
/// own and passes through.
/// </summary>
public static class TextChanger
{
    /// <summary> The game's own tags and the TextMeshPro rich text they stand for. </summary>
    private static readonly KeyValuePair<string, string>[] _tagTable =
    {
        new KeyValuePair<string, string>("<em>", "<color=#FFD34D>"),
        new KeyValuePair<string, string>("</em>", "</color>"),
    };

    /// <summary> System text of the job bonus line: 124 fighter, 125 witch, 126 thief. </summary>
    private const int _job_text_base_id = 124;
    /// <summary> System text of the struggle line; &lt;X1&gt; is the restraint the struggle removes. </summary>
    private const int _struggle_text_id = 127;
    /// <summary> The card effect that a restraint blocks is shown greyed and struck through. </summary>
    private const string _struggle_disable_color = "#808080";

    /// <summary> Splits a message into its pages (its lines), with tags changed; empty lines are dropped. </summary>
    public static string[] CastStringArray(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new string[0];
        }
        return NormalizeLineBreak(text)
            .Split('\n')
            .Where(x => x.Trim().Length != 0)
            .Select(ChangeTag)
            .ToArray();
    }

    /// <summary> The whole text for one box: line breaks made real and the game's tags changed. </summary>
    public static string ChangeTag(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return "";
        }
        string result = NormalizeLineBreak(text);
        for (int i = 0; i < _tagTable.Length; i++)
        {
            result = result.Replace(_tagTable[i].Key, _tagTable[i].Value);
        }
        return result;
    }

    /// <summary>
    /// A card its job cannot use while restrained: the effect is struck through and the struggle
    /// it does instead is added, with the restraint it removes at this struggle level
    /// (the difficulty's _struggle_value[level - 1]).
    /// </summary>
    public static string ChangeStruggleText(string text, int struggle_level)
    {
        int struggle_value = 0;
        int[] struggle_values = SingletonMonobehaviour<GameDataManager>.instance._currentPlayerData._progressData._difficultyData._struggle_value;
        if (struggle_values != null && struggle_level >= 1 && struggle_level - 1 < struggle_values.Length)
        {
            struggle_value = struggle_values[struggle_level - 1];
        }
        string struggle_text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, _struggle_text_id, struggle_value);
        return "<color=" + _struggle_disable_color + "><s>" + text + "</s></color>\n" + struggle_text;
    }

    /// <summary> The job bonus line added under a card's effect, starting with its line break. </summary>
    public static string GetJobText(Card.eCardJobType cardJobType)
    {
        if (cardJobType < Card.eCardJobType.FHGHTER || cardJobType >= Card.eCardJobType.MAX)
        {
            return "";
        }
        string job_text = SingletonMonobehaviour<LanguageManager>.instance.GetLanguageText(LanguageManager.eLanguageTextType.SYSTEM_TEXT, _job_text_base_id + (int)cardJobType);
        return "\n" + ChangeTag(job_text);
    }

    private static string NormalizeLineBreak(string text)
    {
        return text.Replace("\r\n", "\n").Replace("\\n", "\n");
    }
}
