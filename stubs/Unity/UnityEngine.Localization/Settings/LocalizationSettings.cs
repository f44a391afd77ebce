// Stand-in for Unity Localization's LocalizationSettings: the selected locale and its change event; no tables.
using System;

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        private static Locale _selectedLocale;

        /// <summary>Raised with the new locale when SelectedLocale is set to another locale object.</summary>
        public static event Action<Locale> SelectedLocaleChanged;

        public static Locale SelectedLocale
        {
            get => _selectedLocale;
            set
            {
                if (ReferenceEquals(_selectedLocale, value)) return;
                _selectedLocale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        /// <summary>Clears the locale and the listeners (for a fresh run in the same process).</summary>
        internal static void Reset()
        {
            _selectedLocale = null;
            SelectedLocaleChanged = null;
        }
    }
}
