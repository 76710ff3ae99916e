// Stand-in for Cal2.Metro's ThemeManager, Accent and AppTheme: the theme and accent
// dictionaries under Styles/, and the switch that merges them into an application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cal2.Metro
{
    /// <summary>
    /// An accent colour set, held in a resource dictionary.
    /// </summary>
    public class Accent
    {
        public Accent(string name, Uri resourceAddress)
        {
            Name = name;
            Resources = new ResourceDictionary { Source = resourceAddress };
        }

        public string Name { get; private set; }

        public ResourceDictionary Resources { get; private set; }
    }

    /// <summary>
    /// A base theme (light or dark), held in a resource dictionary.
    /// </summary>
    public class AppTheme
    {
        public AppTheme(string name, Uri resourceAddress)
        {
            Name = name;
            Resources = new ResourceDictionary { Source = resourceAddress };
        }

        public string Name { get; private set; }

        public ResourceDictionary Resources { get; private set; }
    }

    /// <summary>
    /// Knows the accents and themes this library ships and puts the chosen pair into an
    /// application's merged dictionaries, in place of the pair it held before.
    /// </summary>
    public static class ThemeManager
    {
        private const string StylesPath = "pack://application:,,,/Cal2.Metro;component/Styles/Accents/";

        private static IList<Accent> _accents;
        private static IList<AppTheme> _appThemes;

        public static IEnumerable<Accent> Accents
        {
            get
            {
                if (_accents == null)
                {
                    _accents = new[] { "Blue" }
                        .Select(n => new Accent(n, new Uri(StylesPath + n + ".xaml")))
                        .ToList();
                }
                return _accents;
            }
        }

        public static IEnumerable<AppTheme> AppThemes
        {
            get
            {
                if (_appThemes == null)
                {
                    _appThemes = new[] { "BaseLight" }
                        .Select(n => new AppTheme(n, new Uri(StylesPath + n + ".xaml")))
                        .ToList();
                }
                return _appThemes;
            }
        }

        /// <summary>
        /// Replaces the accent and theme dictionaries merged into the application's resources.
        /// </summary>
        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            if (app == null)
                throw new ArgumentNullException("app");
            ChangeAppStyle(app.Resources, newAccent, newTheme);
        }

        /// <summary>
        /// Replaces the accent and theme dictionaries merged into the given resources.
        /// </summary>
        public static void ChangeAppStyle(ResourceDictionary resources, Accent newAccent, AppTheme newTheme)
        {
            if (resources == null)
                throw new ArgumentNullException("resources");
            if (newAccent == null)
                throw new ArgumentNullException("newAccent");
            if (newTheme == null)
                throw new ArgumentNullException("newTheme");

            var known = Accents.Select(a => a.Resources.Source)
                .Concat(AppThemes.Select(t => t.Resources.Source))
                .ToList();
            var old = resources.MergedDictionaries
                .Where(d => d.Source != null && known.Any(k => string.Equals(k.ToString(), d.Source.ToString(), StringComparison.OrdinalIgnoreCase)))
                .ToList();
            foreach (var dictionary in old)
            {
                resources.MergedDictionaries.Remove(dictionary);
            }
            resources.MergedDictionaries.Add(newAccent.Resources);
            resources.MergedDictionaries.Add(newTheme.Resources);
        }
    }
}
