using System.Windows;

namespace Selbera.CommTool.ADATool
{
    /// <summary>
    /// The tool's texts, looked up by key in the application's resources (the language
    /// dictionary Lang/&lt;language&gt;.xaml merged last).
    /// </summary>
    public static class LanguageHelper
    {
        public static class Manager
        {
            /// <summary>
            /// The chosen language (zh-CHS, zh-CHT or en-US).
            /// </summary>
            public static string Lang { get; set; }

            /// <summary>
            /// The text of the key; an empty text when the key is empty or not found.
            /// </summary>
            public static string GetString(string name)
            {
                if (string.IsNullOrEmpty(name))
                {
                    return string.Empty;
                }
                object result = Application.Current?.TryFindResource(name);
                return result == null ? string.Empty : result.ToString();
            }
        }
    }
}
