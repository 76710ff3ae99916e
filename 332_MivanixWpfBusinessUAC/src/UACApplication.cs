/*
 * Subclasses the WPF Application to rebuild its merged resource dictionaries from packaged XAML
 * and apply a fixed light theme with a blue accent. InitialAppResources clears the existing
 * dictionaries and sets the culture from the path that Program stored, which is non-empty only
 * after the START-WINMGMT branch has run. It then queues the control, color, accent, style and
 * icon dictionaries, adds a font dictionary chosen by culture, and merges them in list order.
 * Finally it switches the theme through ThemeManager.
 */
using Cal2.Metro;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Business.UAC
{
    /// <summary>
    /// To sole with resource.
    /// </summary>
    public class UACApplication : Application
    {
        /// <summary>
        /// Set only by InitialAppResources from ThemeManager's registered lists; both stay null
        /// until that method runs.
        /// </summary>
        private AppTheme currentTheme;
        private Accent currentAccent;

        /// <summary>
        /// To initial aoo resource
        /// </summary>
        public void InitialAppResources()
        {
            // Clearing first means a repeated call replaces the dictionaries instead of stacking
            // duplicates.
            Resources.MergedDictionaries.Clear();

            // Must run before the font choice below, which reads CurrentCulture.
            LanguageHelper.Instance.SetCulture(Program.OrigionalCultureInfoFile);

            List<Uri> uriList = new List<Uri>();
            uriList.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Controls.xaml", UriKind.RelativeOrAbsolute));
            uriList.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Colors.xaml", UriKind.RelativeOrAbsolute));
            uriList.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Accents/Blue.xaml", UriKind.RelativeOrAbsolute));
            uriList.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Accents/BaseLight.xaml", UriKind.RelativeOrAbsolute));
            //For resource
            uriList.Add(new Uri("pack://application:,,,/Cal2;component/Styles/LeftTab.xaml", UriKind.RelativeOrAbsolute));
            uriList.Add(new Uri("pack://application:,,,/Cal2;component/Styles/ButtonStyle.xaml", UriKind.RelativeOrAbsolute));
            uriList.Add(new Uri("pack://application:,,,/Cal2;component/Styles/SysButtonStyle.xaml", UriKind.RelativeOrAbsolute));
            uriList.Add(new Uri("pack://application:,,,/Cal2;component/Styles/MenuItemStyle.xaml", UriKind.RelativeOrAbsolute));
            uriList.Add(new Uri("pack://application:,,,/Cal2;component/Styles/ButtonResource.xaml", UriKind.RelativeOrAbsolute));
            uriList.Add(new Uri("pack://application:,,,/Cal2;component/Styles/TabControlStyle.xaml", UriKind.RelativeOrAbsolute));
            uriList.Add(new Uri("pack://application:,,,/Cal2;component/Styles/BrushStyle.xaml", UriKind.RelativeOrAbsolute));
            uriList.Add(new Uri("pack://application:,,,/Cal2.Metro.Resources;component/Icons.xaml", UriKind.RelativeOrAbsolute));
            // Only the exact string "zh-CHS" selects the Chinese font dictionary; every other
            // culture, including other Chinese tags, gets Fonts.xaml.
            if (LanguageHelper.Instance.CurrentCulture == "zh-CHS")
            {
                uriList.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Fonts(zh-CHS).xaml", UriKind.RelativeOrAbsolute));
            }
            else
            {
                uriList.Add(new Uri("pack://application:,,,/Cal2.Metro;component/Styles/Fonts.xaml", UriKind.RelativeOrAbsolute));
            }

            // Merged in list order, and WPF resolves a key defined in several merged dictionaries
            // to the one added last, so the later entries override the earlier ones.
            for (int i = 0; i < uriList.Count; i++)
            {
                ResourceDictionary resource = new ResourceDictionary();
                resource.Source = uriList[i];
                Resources.MergedDictionaries.Add(resource);
            }

            // First throws InvalidOperationException when no theme or accent with these names is
            // registered.
            currentTheme = ThemeManager.AppThemes.First(x => x.Name == "BaseLight");
            currentAccent = ThemeManager.Accents.First(x => x.Name == "Blue");
            // The accent and theme applied here match the Blue and BaseLight dictionaries merged
            // above.
            ThemeManager.ChangeAppStyle(Application.Current, currentAccent, currentTheme);
        }
    }
}
