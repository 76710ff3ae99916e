/*
 * Switches the display language by setting the thread cultures and replacing the first merged
 * resource dictionary with Resource\<CULTURE>.xaml. Both methods return true only when a swap
 * happened, so callers can refresh text read from the old dictionary.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;

namespace ACalSalesConfiguration
{
    public static class LanguageHelper
    {
        /// <summary>
        /// 切换语言
        /// </summary>
        /// <param name="culture"></param>
        public static bool SetLanguageAndReturnIsNeed(string culture)
        {
            // Precondition: MergedDictionaries[0] exists and has a Source. The match is a
            // substring test, so "en-us" is looked for as "EN-US" (as in Resource\EN-US.xaml) and
            // nothing is reloaded when that language is already loaded.
            if (!Application.Current.Resources.MergedDictionaries[0].Source.OriginalString.Contains(culture.ToUpper()))
            {
                var cultureInfo = new System.Globalization.CultureInfo(culture);
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                var dict = new ResourceDictionary { Source = new Uri(@"Resource\" + culture.ToUpper() + ".xaml", UriKind.RelativeOrAbsolute) };
                Application.Current.Resources.MergedDictionaries[0] = dict; //第0个表达式 是否有语言标识 如果在第0个改变的话，资源字典没改变 MergedDictionaries[其他]是不会被改变的
                return true;
            }

            return false;
        }

        /// <summary>
        /// 根据当前系统语言进行改变
        /// </summary>
        public static bool SetCurrentCultureLanguageAndReturnIsNeed()
        {
            // Maps the installed UI culture: Taiwan, Hong Kong, Macau or ZH-CHT names give zh-tw,
            // any other name containing ZH gives zh-cn, and anything else, such as FR-FR, falls
            // back to en-us.
            var language = System.Globalization.CultureInfo.InstalledUICulture.Name.ToUpper();
            string lan = "en-us";

            if (language.Contains("ZH-TW") || language.Contains("ZH-CHT") || language.Contains("ZH-HK") || language.Contains("ZH-MO"))
                lan = "zh-tw";
            else if (language.Contains("ZH"))
                lan = "zh-cn";


            if (!Application.Current.Resources.MergedDictionaries[0].Source.OriginalString.Contains(lan.ToUpper()))
            {
                var cultureInfo = new System.Globalization.CultureInfo(lan);
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                var dict = new ResourceDictionary() { Source = new Uri(@"Resource\" + lan.ToUpper() + ".xaml", UriKind.RelativeOrAbsolute) };
                Application.Current.Resources.MergedDictionaries[0] = dict;
                return true;
            }
            return false;
        }
    }
}
