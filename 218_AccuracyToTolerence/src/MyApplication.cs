/*
 * Application subclass that Program uses to prepare resources and lists before the main window
 * runs. SetCulture picks a language and merges its XAML dictionary. SetAuthority chooses which
 * gauge and accuracy name lists the rest of the app sees. SetCulture must come first, because the
 * gauge names are read from resources the first time Gauge is used.
 */
using System;
using System.Windows;
using System.Threading;

namespace AccuracyToTolerence
{
    class MyApplication : System.Windows.Application
    {
        public void SetCulture(string lang)
        {
            // Only an empty string triggers detection from the thread culture. For example,
            // "zh-TW" gives "zh-CHT" and "en-GB" gives "en-US".
            if (lang == "")
            {
                string currentCultureName = Thread.CurrentThread.CurrentCulture.Name;
                //这个时候你该判断下当前系统的语言是哪种
                if (currentCultureName == "zh-CN")
                    lang = "zh-CHS";//简体中文
                else if (currentCultureName == "zh-TW")
                    lang = "zh-CHT";//繁体中文 
                else
                    lang = "en-US";//默认英语
            }

            LanguageHelper.Manager.Lang = lang;

            // A pack URI to Lang/{lang}.xaml inside the application's own assembly.
            ResourceDictionary dictionary = new ResourceDictionary() { Source = new Uri($"pack://application:,,,/Lang/{ lang}.xaml", UriKind.RelativeOrAbsolute) };
            // The dictionary is added rather than replacing others. If this is called again, the
            // later dictionary wins for duplicate keys.
            Application.Current.Resources.MergedDictionaries.Add(dictionary);
        }

        public void SetAuthority(string authority)
        {
            System.Collections.Generic.List<string> gaugeList;
            System.Collections.Generic.List<string> accuracyList;
            // Only the exact, case-sensitive value "ConST" gets the full lists; any other value,
            // including empty, gets the BRARANIX lists.
            if( authority == "ConST")
            { 
                gaugeList= Gauge.GetGaugeTypeValues();
                accuracyList = AccuracyType.GetCONSTAccuracyTypeValues();
            }
            else
            {
                gaugeList = Gauge.GetBRARANIXGaugeTypeValues();
                accuracyList = AccuracyType.GetADTAccuracyTypeValues();
            }
            // Stored in static properties that other code reads.
            Gauge.gaugeList= gaugeList;
            AccuracyType.accuracyList= accuracyList;
        }
    }
}
