// Stand-in for Unity Localization's Locale and LocaleIdentifier: a locale is its code ("ja", "en", "zh-Hans"); no tables.
namespace UnityEngine.Localization
{
    public class Locale : UnityEngine.Object
    {
        public LocaleIdentifier Identifier { get; set; }

        /// <summary>A new locale for the code, as Unity's Locale.CreateLocale(string).</summary>
        public static Locale CreateLocale(string code) => new Locale { Identifier = new LocaleIdentifier(code), name = code };

        public override string ToString() => Identifier.Code;
    }

    public struct LocaleIdentifier
    {
        public LocaleIdentifier(string code) => Code = code;

        public string Code { get; }

        public override string ToString() => Code;
    }
}
