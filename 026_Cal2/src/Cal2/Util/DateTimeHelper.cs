/*
 * Formats the current local time as a fourteen-digit yyyyMMddHHmmss stamp.
 */
using System;

namespace Cal2.Util
{
    public class DateTimeHelper
    {
        public static string GetDefaultTimeStamp()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }
    }
}
