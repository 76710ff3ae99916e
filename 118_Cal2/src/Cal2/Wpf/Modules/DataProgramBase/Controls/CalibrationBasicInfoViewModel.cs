/*
 * Holds the CalibrationInfo being edited and one command that recomputes its due date from the
 * calibration date and interval, then warns when the entered dates are out of order. CalInfo must
 * be set before the command runs, because the handler reads it without a null check.
 */
using System.Text;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
	public class CalibrationBasicInfoViewModel : ViewModel
	{
		public IDelegateCommand CalibrationDataChangedCommand { get; private set; }

		private CalibrationInfo _CalInfo;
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

		public CalibrationBasicInfoViewModel()
		{
            CalibrationDataChangedCommand = new DelegateCommand(CalibrationDataChanged);
		}

        /// <summary>
        /// The due-date step runs only when an interval type other than None and an interval value
        /// are both set. Otherwise DueDate keeps its current value.
        /// </summary>
        protected void CalibrationDataChanged()
        {
			//检验间隔如果不为空，根据检验间隔重新计算检验时间
            if (CalInfo.CalIntervalDateTypeObject != null && CalInfo.CalIntervalDateTypeObject != CalibrationIntervalDateType.None && CalInfo.CalIntervalValue != null)
            {
                // Each branch adds the interval to the calibration date and then subtracts one
                // day. For example, Year with a value of 2 ends the day before the second
                // anniversary, and Quarter with 1 adds three months. The int cast drops any
                // fractional part, and an unlisted type leaves DueDate unchanged.
                if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Year.ID)
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddYears((int)(CalInfo.CalIntervalValue)).AddDays(-1);

                if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Quarter.ID)
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddMonths(((int)(CalInfo.CalIntervalValue)) * 3).AddDays(-1);
                if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Months.ID)
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddMonths((int)(CalInfo.CalIntervalValue)).AddDays(-1);

                if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Weeks.ID)
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddDays((((int)(CalInfo.CalIntervalValue)) * 7)).AddDays(-1);

                if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Days.ID)
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddDays((int)(CalInfo.CalIntervalValue)).AddDays(-1);
            }

			//校验时间不能早于校准时间
			if (CalInfo.VerificationDate != null && CalInfo.CalibrationDate != null && CalInfo.VerificationDate < CalInfo.CalibrationDate)
			{
				// This only shows a message, so the out-of-order date stays in CalInfo.
				ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AUDITINGDATAISEARLIERTHANVERIFICATIONDATE"));
			}

			//收货时间不能晚于校准时间
			if (CalInfo.ReceivedDate != null && CalInfo.CalibrationDate != null && CalInfo.ReceivedDate > CalInfo.CalibrationDate)
			{
				ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RECEIVEDATEISLATERTHANVERIFICATIONDATE"));
			}
        }
	}
}
