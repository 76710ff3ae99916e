/*
 * Recalculates the due date whenever CalibrationDataChangedCommand runs, using the calibration
 * date and the interval in CalInfo. It also shows an error box when the verification or received
 * date is out of order with the calibration date. CalInfo must be set before the command runs.
 */
using System.Text;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
    public class ISOCalibrationBasicInfoViewModel:ViewModel
    {
        public IDelegateCommand CalibrationDataChangedCommand { get; private set; }

        #region properties
        private CalibrationInfo _CalInfo;
        public CalibrationInfo CalInfo
        {
            get { return _CalInfo; }
            set { SetPropertyValue(ref _CalInfo, value, "CalInfo"); }
        }

        #endregion

        public ISOCalibrationBasicInfoViewModel() 
        {
            CalibrationDataChangedCommand = new DelegateCommand(CalibrationDataChanged);
        }

        /// <summary>
        /// DueDate is the calibration date plus the interval, minus one day. Example: a calibration
        /// on 10 March with a 1-year interval gives 9 March of the next year, and 2 quarters adds 6
        /// months. An interval type of None, a null interval value or an unlisted type leaves
        /// DueDate unchanged.
        /// </summary>
        protected void CalibrationDataChanged()
        {
            if (CalInfo.CalIntervalDateTypeObject != null && CalInfo.CalIntervalDateTypeObject != CalibrationIntervalDateType.None && CalInfo.CalIntervalValue != null)
            {
                if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Year.ID)
                {
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddYears(CalInfo.CalIntervalValue.Value).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Quarter.ID)
                {
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddMonths(CalInfo.CalIntervalValue.Value*3).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Months.ID)
                {
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddMonths(CalInfo.CalIntervalValue.Value).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Weeks.ID)
                {
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddDays(CalInfo.CalIntervalValue.Value * 7).AddDays(-1);
                }
                else if (CalInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Days.ID)
                {
                    CalInfo.DueDate = CalInfo.CalibrationDate.AddDays(CalInfo.CalIntervalValue.Value).AddDays(-1);
                }
            }

            // The date checks only warn and change no values. The two checks are independent, so
            // both messages can appear one after the other.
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
