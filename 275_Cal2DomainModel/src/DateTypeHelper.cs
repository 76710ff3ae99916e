/*
 * Builds the lists of localized date-type labels offered by different screens. Each list starts
 * with an empty entry, followed by strings fetched from LanguageHelper by resource key. Every call
 * creates a new list and looks the strings up again, so the labels follow the language active at
 * call time. Callers may change the returned list without affecting later calls.
 */
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    public class DateTypeHelper
    {
        /// <summary>
        /// Seven entries, in this order: the empty one, then the create, update, latest
        /// calibration, certificate due, receive and manufacture dates.
        /// </summary>
        public static List<string> GetDateType()
        {
            return new List<string>() { "" , LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CREATEDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UPDATEDATE"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_UUT_LATESTCALDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE")
                        , LanguageHelper.Instance.GetString("LANG_DATETIME_RECEIVEDATE"), LanguageHelper.Instance.GetString("LANG_DATETIME_MANUFACTUREDATE")};
        }

        /// <summary>
        /// Four entries: empty, create and update date, and the latest login time in place of any
        /// calibration date.
        /// </summary>
        public static List<string> GetDateTypeForUser()
        {
            return new List<string>() { "" , LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CREATEDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UPDATEDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_USER_LATESTLOGINTIME") };
        }

        /// <summary>
        /// Five entries: empty, create, update, calibration date and certificate due date.
        /// </summary>
        public static List<string> GetDateTypeForLab()
        {
            return new List<string>() { "" , LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CREATEDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UPDATEDATE"), 
                        LanguageHelper.Instance.GetString("LANG_MODULE_UUT_VER_CALDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE")};
        }

        /// <summary>
        /// Three entries: empty, schedule begin and schedule end.
        /// </summary>
        public static List<string> GetDateTypeForSchedule()
        {
            return new List<string>() { "" , LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_BEGINDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_SCHEDULE_ENDDATE")};
        }

        /// <summary>
        /// The same as the lab list, with an auditing date appended as the sixth entry.
        /// </summary>
        public static List<string> GetDateTypeForDataCenter()
        {
            return new List<string>() { "", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CREATEDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UPDATEDATE"), 
                        LanguageHelper.Instance.GetString("LANG_MODULE_UUT_VER_CALDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_DUEDATE")
                        ,LanguageHelper.Instance.GetString("LANG_DATETIME_AUDITINGDATE")};
        }

        /// <summary>
        /// Three entries: empty, create date and update date.
        /// </summary>
        public static List<string> GetDateTypeForCustomer()
        {
            return new List<string>() { "" , LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CREATEDATE"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_UPDATEDATE")};
        }
    }
}
