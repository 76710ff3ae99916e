using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DataAccess
{
    /// <summary>
    /// Text helpers of the data access classes.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// A value that is a resource key gives that resource's text; any other value (a plain
        /// name, null or empty) comes back unchanged.
        /// </summary>
        public static string GetResEnString(string value)
        {
            string text = LanguageHelper.Instance.GetString(value);
            return string.IsNullOrEmpty(text) ? value : text;
        }
    }
}
