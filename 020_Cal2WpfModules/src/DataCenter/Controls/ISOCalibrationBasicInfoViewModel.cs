/*
 * Holds the CalibrationInfo shown by the ISO calibration basic-info control. It exposes one
 * command for when its dates change. That command recomputes DueDate from the calibration date and
 * interval. It then compares the verification and received dates with the calibration date and
 * shows a localized error for each one out of order. CalInfo must be set before the command runs.
 */
using System.Windows.Controls;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    public class ISOCalibrationBasicInfoViewModel : ViewModel
    {
        
        private CalibrationInfo _CalInfo;

        public IDelegateCommand CalibrationDataChangedCommand { get; private set; }

        public CalibrationInfo CalInfo
        {
            get
            {
                return _CalInfo;
            }
            set
            {
                SetPropertyValue(ref _CalInfo, value, "CalInfo");
            }        
        }
        

        public ISOCalibrationBasicInfoViewModel() 
        {
            this.CalibrationDataChangedCommand = new DelegateCommand(CalibrationDataChanged);
        }

        protected void CalibrationDataChanged()
        {
            // DueDate is recomputed only when an interval type other than None and an interval
            // value are both present. Otherwise it keeps its current value.
            if (CalInfo.CalIntervalDateTypeObject != null && CalInfo.CalIntervalDateTypeObject != CalibrationIntervalDateType.None && CalInfo.CalIntervalValue.HasValue)
            {
                if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Year.ID)
                {
                    // Every branch adds the interval and steps back one day, so the due date is
                    // the last day inside the interval.
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddYears(CalInfo.CalIntervalValue.Value).AddDays(-1);              
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Quarter.ID)
                {
                    // A quarter is three months, so a value of 2 adds six months before the
                    // one-day step back.
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddMonths(CalInfo.CalIntervalValue.Value * 3).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Months.ID)
                {
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddMonths(CalInfo.CalIntervalValue.Value).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Weeks.ID)
                {
                    // Weeks count as 7 days each. A value of 2 gives CalibrationDate plus 14 days
                    // minus one, i.e. 13 days.
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddDays(CalInfo.CalIntervalValue.Value * 7).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Days.ID)
                {
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddDays(CalInfo.CalIntervalValue.Value).AddDays(-1);
                }
            }

            // These checks only warn. No date is changed, and both messages can appear in one run.
            // A verification date earlier than the calibration date raises the first one.
            if (CalInfo.VerificationDate.HasValue && CalInfo.VerificationDate.HasValue && CalInfo.VerificationDate < CalInfo.CalibrationDate)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AUDITINGDATAISEARLIERTHANVERIFICATIONDATE"));

            }
            // A received date later than the calibration date raises the second message.
            if (CalInfo.ReceivedDate.HasValue && CalInfo.ReceivedDate.HasValue && CalInfo.ReceivedDate > CalInfo.CalibrationDate)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RECEIVEDATEISLATERTHANVERIFICATIONDATE"));

            }
        }
    }
}
