/*
 * Chooses the interface language code, which is one of zh-Hans, zh-Hant or en, and applies it as
 * the current thread's culture. The code comes from the API service settings INI file, or from the
 * system's preferred language when that entry is empty. The first call that finds no stored value
 * saves its choice.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace IxbeVik
{
    public static class LanguageManager
    {
        /// <summary>
        /// Only the calling thread's culture and UI culture change, so formatting and resource
        /// lookups on other threads keep their own culture.
        /// </summary>
        public static void SetLanguage()
        {
            string langStr = GetCurrentLanguage();
            CultureInfo selectedCulture = new CultureInfo(langStr);
            Thread.CurrentThread.CurrentCulture = selectedCulture;
            Thread.CurrentThread.CurrentUICulture = selectedCulture;
        }
        /// <summary>
        /// A stored value is normalised but never written back, e.g. "zh-Hant-TW" gives "zh-Hant"
        /// and "fr-FR" gives "en".
        /// </summary>
        public static string GetCurrentLanguage()
        {
            string langStr = INIFile.ReadINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "APIManagerSetting", "Language");
            if (!string.IsNullOrEmpty(langStr))
            {
                if (langStr.StartsWith("zh-Hans", StringComparison.OrdinalIgnoreCase))
                {
                    langStr = "zh-Hans";
                }
                else if (langStr.StartsWith("zh-Hant", StringComparison.OrdinalIgnoreCase))
                {
                    langStr = "zh-Hant";
                }
                else
                {
                    langStr = "en";
                }
            }

            else
            {
                string sysLang = WindowHelper.GetSystemPreferredLanguage();

                if (sysLang.StartsWith("zh-CN", StringComparison.OrdinalIgnoreCase) ||
                    sysLang.StartsWith("zh-SG", StringComparison.OrdinalIgnoreCase))
                {
                    langStr = "zh-Hans";
                }
                else if (sysLang.StartsWith("zh-TW", StringComparison.OrdinalIgnoreCase) ||
                         sysLang.StartsWith("zh-HK", StringComparison.OrdinalIgnoreCase) ||
                         sysLang.StartsWith("zh-MO", StringComparison.OrdinalIgnoreCase))
                {
                    langStr = "zh-Hant";
                }
                else
                {
                    langStr = "en";
                }
                // Only this branch writes the INI, so later calls read the stored choice and do
                // not ask the system again.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.APIServiceSettingsFile, "APIManagerSetting",
                    "Language", langStr);
            }
            return langStr;
        }

    }
}
