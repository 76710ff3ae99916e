// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
namespace Cal2.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True when the string is null or has no characters.
        /// </summary>
        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
