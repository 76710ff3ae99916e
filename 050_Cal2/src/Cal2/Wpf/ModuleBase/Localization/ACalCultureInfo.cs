using System.Collections.Generic;

namespace Cal2.Wpf.ModuleBase.Localization
{
    /// <summary>
    /// A language package: its culture name, the text shown for it and the resource dictionary
    /// (a XAML file) that holds its strings. Built-in packages are compiled into the assembly;
    /// packages from the language pack tool are XAML files on disk.
    /// </summary>
    public class ACalCultureInfo
    {
        /// <summary>
        /// Folder of the built-in language dictionaries inside the assembly.
        /// </summary>
        private const string BuiltInLangsUri = "pack://application:,,,/Cal2;component/Cal2/Wpf/ModuleBase/Localization/Langs/";

        /// <summary>
        /// Culture name, e.g. en-US, zh-CHS.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The key a package is registered under; it is the culture name.
        /// </summary>
        public string ACalUID
        {
            get { return Name; }
        }

        /// <summary>
        /// Text shown for the package in the language list.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// URI or file path of the package's resource dictionary.
        /// </summary>
        public string Url { get; set; }

        public bool IsCustomCulture { get; set; }

        /// <summary>
        /// True for a package made with the language pack tool and found under the Languages folder.
        /// </summary>
        public bool IsFromLanguagePackTool { get; set; }

        /// <summary>
        /// The built-in package this one was made from.
        /// </summary>
        public ACalCultureInfo BasedOn { get; set; }

        /// <summary>
        /// Built-in packages of the ConST products.
        /// </summary>
        public static List<ACalCultureInfo> GetConSTCultures()
        {
            return GetBuiltInCultures();
        }

        /// <summary>
        /// Built-in packages of the Telveria products.
        /// </summary>
        public static List<ACalCultureInfo> GetTelveriaCultures()
        {
            return GetBuiltInCultures();
        }

        /// <summary>
        /// A new list on every call, so callers may append their own packages to it.
        /// </summary>
        private static List<ACalCultureInfo> GetBuiltInCultures()
        {
            return new List<ACalCultureInfo>()
            {
                CreateBuiltIn("en-US", "English"),
                CreateBuiltIn("zh-CHS", "简体中文"),
                CreateBuiltIn("zh-CHT", "繁體中文"),
            };
        }

        private static ACalCultureInfo CreateBuiltIn(string name, string description)
        {
            return new ACalCultureInfo()
            {
                Name = name,
                Description = description,
                Url = BuiltInLangsUri + name + ".xaml",
            };
        }
    }
}
