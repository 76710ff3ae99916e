/*
 * Holds a CalibrationInfo for binding and exposes a command that recomputes the due date from the
 * calibration date and interval, then checks the verification and received dates against the
 * calibration date. CalInfo must be set before the command runs, because the handler reads it
 * without a null check. Date conflicts are only reported through error boxes; no value is
 * reverted.
 */
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    /// <summary>
    /// 校准基本信息视图模型。
    /// </summary>
    public class CalibrationBasicInfoViewModel
        : ViewModel
    {
        /// <summary>
        /// 校准数据变化命令对象。
        /// </summary>
        public IDelegateCommand CalibrationDataChangedCommand { get; private set; }

        /// <summary>
        /// 校准信息属性。
        /// </summary>
        public CalibrationInfo CalInfo
        {
            get
            {
                return this._CalInfo;
            }
            set
            {
                SetPropertyValue<CalibrationInfo>(ref this._CalInfo, value, "CalInfo");
            }
        }
        /// <summary>
        /// Backing field for CalInfo; the command handler reads and writes DueDate on this object
        /// directly.
        /// </summary>
        private CalibrationInfo _CalInfo;

        /// <summary>
        /// 构造函数。
        /// </summary>
        public CalibrationBasicInfoViewModel()
        {
            // Running this command from the view recalculates the due date and repeats both date
            // checks.
            this.CalibrationDataChangedCommand = new DelegateCommand(this.CalibrationDataChanged);
        }

        /// <summary>
        /// 用于同步不同的的进行计算的日期关联属性。
        /// </summary>
        protected void CalibrationDataChanged()
        {
            // DueDate is recalculated only when an interval unit other than None and an interval
            // count are both present; otherwise it keeps its current value. Each unit adds the
            // interval and then subtracts one day, so the period ends the day before the
            // anniversary. For example, a calibration on the 10th of a month with a 2-month
            // interval gives a due date of the 9th, two months later.
            if (CalInfo.CalIntervalDateTypeObject != null && CalInfo.CalIntervalDateTypeObject != CalibrationIntervalDateType.None && CalInfo.CalIntervalValue.HasValue)
            {
                if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Year.ID)
                {
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddYears(CalInfo.CalIntervalValue.Value).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Quarter.ID)
                {
                    // A quarter counts as three months, so an interval of 2 quarters adds 6 months
                    // before the one-day subtraction.
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddMonths(CalInfo.CalIntervalValue.Value * 3).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Months.ID)
                {
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddMonths(CalInfo.CalIntervalValue.Value).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Weeks.ID)
                {
                    // Weeks are turned into days: 3 weeks adds 21 days, and taking off one day
                    // leaves the due date 20 days after calibration.
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddDays(CalInfo.CalIntervalValue.Value * 7).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Days.ID)
                {
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddDays(CalInfo.CalIntervalValue.Value).AddDays(-1);
                }
            }
            // The two checks below run independently after the due-date update and only warn, so
            // one change can show both messages.
            if (CalInfo.VerificationDate != null && CalInfo.CalibrationDate != null && CalInfo.VerificationDate < CalInfo.CalibrationDate)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AUDITINGDATAISEARLIERTHANVERIFICATIONDATE"));
            }
            if (CalInfo.ReceivedDate != null && CalInfo.CalibrationDate != null && CalInfo.ReceivedDate > CalInfo.CalibrationDate)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RECEIVEDATEISLATERTHANVERIFICATIONDATE"));
            }
        }
    }
}
