/*
 * Models the calibration interval unit as a fixed set of shared instances, built once by the
 * static constructor and reached through the static properties. GetData and GetReminderData return
 * fresh lists holding subsets of these instances, and Parse and TryParse search only the GetData
 * list. Equality is by reference, so every comparison here recognises only the shared instances,
 * including the unit checks in GetCalRecordDueDatetime. GetCalRecordDueDatetime turns a
 * calibration date, a count and a unit into a due date, normally the day before the same date one
 * interval later.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DomainModel.Common
{
    /// <summary>
    /// 校准周期类型
    /// </summary>
    [Serializable]
    public class CalibrationIntervalDateType
    {
        private static readonly CalibrationIntervalDateType _None;
        private static CalibrationIntervalDateType _Days;
        private static CalibrationIntervalDateType _Weeks;
        private static CalibrationIntervalDateType _Months;
        private static CalibrationIntervalDateType _Quarter;
        private static CalibrationIntervalDateType _Year;
        private static CalibrationIntervalDateType _Hours;
        private int _ID;


        /// <summary>
        /// IDs step by 10; Parse matches on ID, so a stored ID maps back only to an instance with
        /// that value that is also in GetData.
        /// </summary>
        static CalibrationIntervalDateType()
        {
            _None = new CalibrationIntervalDateType(0, "None", "LANG_DOMAIN_CALINTERVALDATETYPE_NONE");
            _Days = new CalibrationIntervalDateType(10, "Days", "LANG_DOMAIN_CALINTERVALDATETYPE_DAYS");
            _Weeks = new CalibrationIntervalDateType(20, "Weeks", "LANG_DOMAIN_CALINTERVALDATETYPE_WEEKS");
            _Months = new CalibrationIntervalDateType(30, "Months", "LANG_DOMAIN_CALINTERVALDATETYPE_MONTHS");
            _Quarter = new CalibrationIntervalDateType(40, "Quarter", "LANG_DOMAIN_CALINTERVALDATETYPE_QUARTER");
            _Year = new CalibrationIntervalDateType(50, "Year", "LANG_DOMAIN_CALINTERVALDATETYPE_YEAR");
            // Hours is the unit the UUT import of the user plug-in (113) names; the next free ID in the
            // steps of 10. It is in no list, so Parse and the due-date count don't know it.
            _Hours = new CalibrationIntervalDateType(60, "Hours", "LANG_DOMAIN_CALINTERVALDATETYPE_HOURS");
        }

        private string _xKey = "";
        private string _Name = "";
        private CalibrationIntervalDateType(int id, string name, string key)
        {
            _ID = id;
            _Name = name;
            _xKey = key;
        }

        /// <summary>
        /// An instance from this constructor or from deserialization is a separate object, so
        /// Equals and the unit checks in GetCalRecordDueDatetime never match it to a shared
        /// instance, even when its ID is the same.
        /// </summary>
        public CalibrationIntervalDateType() { }

        /// <summary>
        /// 获取校准类型的数据集
        /// </summary>
        /// <returns></returns>
        public static List<CalibrationIntervalDateType> GetData()
        {
            // The list leaves out None and Hours, so Parse and TryParse cannot return them. A new
            // list is built on every call, so a caller that changes the list does not affect other
            // callers.
            List<CalibrationIntervalDateType> list = new List<CalibrationIntervalDateType>() {Days,Weeks,Months, Quarter,Year };
            return list;
        }
        /// <summary>
        /// 获取自动喊话校准类型的数据集
        /// </summary>
        /// <returns></returns>
        public static List<CalibrationIntervalDateType> GetReminderData()
        {
            // Holds only Days, Weeks and Months, in that order.
            List<CalibrationIntervalDateType> list = new List<CalibrationIntervalDateType>() { Days, Weeks, Months };
            return list;
        }

        public static CalibrationIntervalDateType None { get { return _None; } }
        public static CalibrationIntervalDateType Days { get { return _Days; } }
        public static CalibrationIntervalDateType Weeks { get { return _Weeks; } }
        public static CalibrationIntervalDateType Months { get { return _Months; } }
        public static CalibrationIntervalDateType Quarter { get { return _Quarter; } }
        public static CalibrationIntervalDateType Year { get { return _Year; } }
        public static CalibrationIntervalDateType Hours { get { return _Hours; } }

        /// <summary>
        /// The setters change the shared static instances for every user of them.
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string xKey
        {
            get { return _xKey; }
            set { _xKey = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public override string ToString()
        {
            // Shows the localized text for xKey and falls back to Name when the lookup returns
            // null or empty.
            string v = LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(v))
                return Name;
            else
                return v;
        }
        public override bool Equals(object obj)
        {
            if (obj is CalibrationIntervalDateType)
            {
                CalibrationIntervalDateType p = (CalibrationIntervalDateType)obj;
                // No == operator is declared on this class, so this compares references.
                return p == this;
            }
            else
            {
                return false;
            }
        }
        public override int GetHashCode()
        {
            // Keeps a reference-based hash, which matches the reference-based Equals.
            return base.GetHashCode();
        }
        /// <summary>
        /// 通过ID获取类型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static CalibrationIntervalDateType Parse(int id)
        {
            // For example, Parse(30) returns Months, while Parse(0) or Parse(60) returns null
            // because None and Hours are not in GetData.
            var v = GetData().Where(c => c.ID == id);
            if (v == null)
                return null;
            var list = v.ToArray();
            return list.Length == 0 ? null : list[0];
        }

        /// <summary>
        /// 通过字符串查找对应的校准周期类型
        /// </summary>
        /// <param name="calibrationIntervalDateTypeString">给定的周期类型字符串</param>
        /// <param name="calibrationIntervalDateType">返回的周期类型</param>
        /// <returns>如果为True则找到，如果为False则返回null</returns>
        public static bool TryParse(string calibrationIntervalDateTypeString, out CalibrationIntervalDateType calibrationIntervalDateType)
        {
            bool result = false;
            calibrationIntervalDateType = null;
            if (string.IsNullOrEmpty(calibrationIntervalDateTypeString))
            {
                return false;
            }
			
            List<CalibrationIntervalDateType> calibrationIntervalDateTypeList = GetData();
            // Takes the first match in the order Days, Weeks, Months, Quarter, Year. A unit
            // matches when the input contains its localized text, or when its Name contains the
            // input, ignoring case. For example, "week" matches Weeks on Name, unless an earlier
            // unit's localized text already matched.
            calibrationIntervalDateType = calibrationIntervalDateTypeList.FirstOrDefault(t => calibrationIntervalDateTypeString.Contains(t.ToString()) || t.Name.IndexOf(calibrationIntervalDateTypeString, StringComparison.OrdinalIgnoreCase) != -1);
            if (calibrationIntervalDateType != null)
            {
                result = true;
            }
            return result;
        }


        public static DateTime GetCalRecordDueDatetime(DateTime calDate, int intervalValue,CalibrationIntervalDateType dateType)
        {
            DateTime dueDate = calDate;
            if (dateType == CalibrationIntervalDateType.Year)
            {

                // The due date includes its last day. For example, 2023-03-15 plus 1 year gives
                // 2024-03-14. From 2024-02-29, AddYears clamps to 2025-02-28 and the minus one day
                // gives 2025-02-27; the day difference is 29-27=2, so the date is reset to
                // 2025-02-28.
                dueDate = calDate.AddYears(intervalValue).AddDays(-1);
                if (calDate.Day - dueDate.Day > 1)
                    dueDate = calDate.AddYears(intervalValue);
            }
            else if (dateType == CalibrationIntervalDateType.Quarter)
            {
                int tempMonth = calDate.Month;
                // True only when calDate is the last day of its month.
                if (calDate.AddDays(1).Month != tempMonth)
                {
                    dueDate = calDate.AddMonths(intervalValue * 3);
                    // If the clamped target keeps the same day, the day before is used. For
                    // example, 2024-04-30 plus 1 month gives 2024-05-30, so the result is
                    // 2024-05-29. From 2024-01-31 it clamps to 2024-02-29, and that date is kept.
                    if(dueDate.Day==calDate.Day)
                        dueDate = calDate.AddMonths(intervalValue * 3).AddDays(-1);
                }
                else
                {
                    dueDate = calDate.AddMonths(intervalValue * 3).AddDays(-1);
                    // For a date that is not at month end, a day drop larger than 1 means
                    // AddMonths clamped. For example, 2024-01-30 plus 1 month gives 2024-02-29,
                    // minus one day is 2024-02-28, and 30-28=2, so the result becomes 2024-02-29.
                    if(calDate.Day-dueDate.Day>1)
                        dueDate = calDate.AddMonths(intervalValue * 3);
                }
            }
            else if (dateType == CalibrationIntervalDateType.Months)
            {
                int tempMonth = calDate.Month;
                if (calDate.AddDays(1).Month != tempMonth)
                {
                    dueDate = calDate.AddMonths(intervalValue);
                    if(dueDate.Day==calDate.Day)
                        dueDate = calDate.AddMonths(intervalValue).AddDays(-1);
                }
                else
                {
                    dueDate = calDate.AddMonths(intervalValue).AddDays(-1);
                    if(calDate.Day-dueDate.Day>1)
                        dueDate = calDate.AddMonths(intervalValue);
                }
            }
            else if (dateType == CalibrationIntervalDateType.Weeks)
            {
                // For example, 2024-01-01 plus 2 weeks gives 2024-01-14.
                dueDate = calDate.AddDays(intervalValue * 7).AddDays(-1);
            }
            else if (dateType == CalibrationIntervalDateType.Days)
            {
                // An intervalValue of 0 gives the day before calDate.
                dueDate = calDate.AddDays(intervalValue).AddDays(-1);
            }
            // None, Hours and any unit that is not a shared instance all fall through, so calDate
            // is returned unchanged.
            return dueDate;
        }
    }
}
