/*
 * Switches the UI language at runtime by swapping one merged resource dictionary and updating the
 * thread culture. Initialize picks a language from the system UI culture and calls SetLanguage,
 * which builds the matching Strings dictionary, removes the previous language dictionary, adds the
 * new one, sets the cultures and raises LanguageChanged. GetString and Format read the application
 * resources and the current UI culture, so their results follow whichever language was last set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;

namespace ACalMobileServer
{
    public static class Localization
    {
        /// <summary>
        /// Raised with a null sender after the dictionary and cultures have been updated, so
        /// handlers already see the new strings.
        /// </summary>
        public static event EventHandler LanguageChanged;

        public static void SetLanguage(string cultureCode)
        {
            // Create new resource dictionary for the selected language
            var dict = new ResourceDictionary();
            // Unknown codes fall back to zh-CN, and the culture line below uses the same fallback,
            // so the loaded strings and the culture always agree.
            switch (cultureCode)
            {
                case "zh-CN":
                    dict.Source = new Uri("Resources/Languages/Strings.zh-CN.xaml", UriKind.Relative);
                    break;
                case "zh-TW":
                    dict.Source = new Uri("Resources/Languages/Strings.zh-TW.xaml", UriKind.Relative);
                    break;
                case "en-US":
                    dict.Source = new Uri("Resources/Languages/Strings.en-US.xaml", UriKind.Relative);
                    break;
                default:
                    dict.Source = new Uri("Resources/Languages/Strings.zh-CN.xaml", UriKind.Relative);
                    break;
            }

            // Remove old language resource dictionaries
            var oldDict = Application.Current.Resources.MergedDictionaries
                .FirstOrDefault(d => d.Source != null && d.Source.OriginalString.Contains("Resources/Languages/Strings."));

            // Only the first dictionary whose source path contains the language prefix is removed;
            // as each call removes one and adds one, repeated switches do not pile up language
            // dictionaries.
            if (oldDict != null)
            {
                Application.Current.Resources.MergedDictionaries.Remove(oldDict);
            }

            // Add new resource dictionary
            Application.Current.Resources.MergedDictionaries.Add(dict);

            // Update culture
            Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureCode == "zh-TW" ? "zh-TW" : (cultureCode == "en-US" ? "en-US" : "zh-CN"));
            // Only the calling thread's cultures change; other threads keep their own.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

            // Notify language changed
            LanguageChanged?.Invoke(null, EventArgs.Empty);
        }

        public static string GetString(string key)
        {
            if (Application.Current.Resources.Contains(key))
            {
                // A key that exists but holds a non-string resource returns null rather than the
                // key.
                return Application.Current.Resources[key] as string;
            }

            return key; // Return key if not found
        }

        public static CultureInfo CurrentCulture => Thread.CurrentThread.CurrentUICulture;

        public static string Format(string format, params object[] args)
        {
            // Uses the UI culture, so numbers and dates follow the chosen language, e.g. en-US
            // after SetLanguage("en-US").
            return string.Format(CurrentCulture, format, args);
        }

        public static void Initialize()
        {
            // Set default language based on system culture
            var systemCulture = CultureInfo.CurrentUICulture.Name;

            // Force Traditional Chinese for Taiwan and Hong Kong regions
            if (systemCulture.StartsWith("zh-TW") || systemCulture.StartsWith("zh-HK"))
            {
                SetLanguage("zh-TW");
            }
            else if (systemCulture.StartsWith("en"))
            {
                // Any culture beginning with en, such as en-GB, maps to en-US.
                SetLanguage("en-US");
            }
            else // Default to Simplified Chinese for other cases, including mainland China
            {
                // Covers every remaining culture, including non-Chinese ones such as fr-FR.
                SetLanguage("zh-CN");
            }
        }


    }
}
