/*
 * Reads strings from the WPF application resources, which include the language dictionary that
 * SetCulture merges in. GetString never returns null: an empty name, a missing key or a failed
 * lookup all give "".
 */
using System.Windows;

namespace AccuracyToTolerence
{
    class LanguageHelper
    {
        public class Manager
        {
            /// <summary>
            /// Set by MyApplication.SetCulture to the language code it resolved.
            /// </summary>
            public static string Lang { get; set; }

            /// <summary>
            /// 获取资源字符串
            /// </summary>
            public static string GetString(string name)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    object result = GetObject(name);
                    if (result == null)
                        result = "";

                    return result.ToString();
                }

                return string.Empty;
            }

            /// <summary>
            /// 获取资源字符串
            /// </summary>
            public static object GetObject(string resxName)
            {
                try
                {
                    // TryFindResource returns null for a missing key. The catch also turns
                    // exceptions, such as a null Application.Current, into null.
                    return Application.Current.TryFindResource(resxName);
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}
