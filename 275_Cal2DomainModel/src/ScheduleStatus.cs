/*
 * Defines schedule state values and schedule date options. The base class carries a byte ID and a
 * display name, and ScheduleStatus builds Draft, Open and Close with IDs 0, 1 and 2 and localized
 * names in its static constructor. Parse maps a stored ID back to one of those instances.
 * ScheduleDateTypeHelper returns the date option labels led by a blank entry.
 */
namespace Cal2.DomainModel
{
    using Cal2.Wpf.ModuleBase.Localization;
    using System.Collections.Generic;

    /// <summary>
    /// 排成状态确定，0表示草稿;1表示开放中;2表示已结束。
    /// </summary>
    public class ScheduleHelper
    {
        public byte ID { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return this.Name;
        }
    }
    public class ScheduleStatus:ScheduleHelper
    {
        /// <summary>
        /// The fields and setters are public, so replacing one changes what Parse and
        /// GetAllScheduleName return from then on.
        /// </summary>
        public static ScheduleStatus _Draft;
        public static ScheduleStatus _Open;
        public static ScheduleStatus _Close;
        static ScheduleStatus()
        {
            _Draft = new ScheduleStatus() { ID = 0, Name = LanguageHelper.Instance.GetString("LANG_SCHEDULE_DRAFT") };
            _Open = new ScheduleStatus() { ID = 1, Name = LanguageHelper.Instance.GetString("LANG_SCHEDULE_OPEN") };
            _Close = new ScheduleStatus() { ID = 2, Name = LanguageHelper.Instance.GetString("LANG_SCHEDULE_CLOSE") };
        }
        public static ScheduleStatus Draft{ get { return _Draft; } set { _Draft = value; } }
        public static ScheduleStatus Open { get { return _Open; } set { _Open = value; } }
        public static ScheduleStatus Close { get { return _Close; } set { _Close = value; } }

        public static List<ScheduleStatus> GetAllScheduleName()
        {
            // A new list is built each call, but it holds the same shared instances.
            return new List<ScheduleStatus>()
               {
                   ScheduleStatus.Draft,
                   ScheduleStatus.Open,
                   ScheduleStatus.Close,
               };
        }

        public static ScheduleStatus Parse(byte ID) 
        {
            // Any ID other than 0, 1 or 2 returns null; for example, Parse(3) is null, so callers
            // must check before using Name.
            if (ID == 0) return Draft;
            if (ID == 1) return Open;
            if (ID == 2) return Close;
            return null;
        }
    }
    public class ScheduleDateTypeHelper
    {
        /// <summary>
        /// 排程的日期选项
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<string> GetScheduleDateType()
        {
            // The blank first entry puts week at index 1, month at 2, year at 3 and custom at 4.
            return new System.Collections.ObjectModel.ObservableCollection<string>()
            {
                "",
                LanguageHelper.Instance.GetString("LANG_SCHEDULEDATETYPE_WEEK"),
                LanguageHelper.Instance.GetString("LANG_SCHEDULEDATETYPE_MONTH"),
                LanguageHelper.Instance.GetString("LANG_SCHEDULEDATETYPE_YEAR"),
                LanguageHelper.Instance.GetString("LANG_SCHEDULEDATETYPE_CUSTOM"),
            };
        }
    }
}
