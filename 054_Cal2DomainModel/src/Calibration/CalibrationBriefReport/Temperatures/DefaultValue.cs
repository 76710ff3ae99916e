/*
 * Static helpers that turn calibration values into brief report text, using "/" for a missing or
 * non-pass/fail value and adding units only to non-blank text.
 */
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport.Temperatures
{
    /// <summary>
    /// 简报默认值处理.
    /// </summary>
    public class DefaultValue
    {
        /// <summary>
        /// 只保留"合格"/"不合格"状态，其余返回"/".
        /// </summary>
        public static string CheckItemStatus(string statusStr)
        {
            const string emptyValue = "/";
            if (string.IsNullOrEmpty(statusStr))
                return emptyValue;

            // Compared against the localized pass and fail texts, so a status survives only in the
            // current language.
            string passText = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            string unpassText = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
            if (statusStr.Equals(passText) || statusStr.Equals(unpassText))
                return statusStr;

            return emptyValue;
        }

        public static string SetEmptyDefaultValue(string str)
        {
            return string.IsNullOrWhiteSpace(str) ? "/" : str;
        }

        public static string SetUnit(string str, string unit)
        {
            // Example: ("0.2", "℃") gives "0.2℃"; a blank value comes back without the unit, and
            // null as an empty string.
            return str + (string.IsNullOrWhiteSpace(str) ? string.Empty : unit);
        }

        public static string SetEmptyDefaultValue(string str, string unit)
        {
            if (string.IsNullOrEmpty(str))
                return "/";
            return SetUnit(str, unit);
        }

        public static string SetUnit(double value, string unit)
        {
            if (double.IsNaN(value))
                return "/";
            return string.Format("{0}{1}", value, unit);
        }
    }
}
