/*
 * Command handlers for the APC task import screen. Select-all and inverse act on every scanned
 * task of every UUT type. A resolution step is derived from a task's first as-found reading. The
 * serial port settings dialog is opened by view name. Closing the window stops reading after the
 * user confirms, closes the scanned device and requests a close. Calibrator data queries are
 * handed to SelecteGauge.
 */
using System;
using System.Text;
using System.Globalization;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.IO.USB;
using Selbera.Comm.Devices.APC2;

using System.IO.Ports;
using Selbera.Comm.Devices.TAU;
using Cal2.DomainModel.TestConfiguration;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region app

        /// <summary>
        /// select all 
        /// </summary>
        private void SelectAllTask()
        {
            // A null or empty type list leaves every selection unchanged.
            if (UUTTypeList == null || UUTTypeList.Count == 0)
                return;
            foreach (var UUTData in UUTTypeList)
            {
                // A type with no scanned tasks is skipped, so the other types are still processed.
                if (null == UUTData.ScanedUUTTaskList || UUTData.ScanedUUTTaskList.Count == 0)
                {
                    continue ;
                }

                 foreach (var task in UUTData.ScanedUUTTaskList)
                 {
                     
                     task.IsSelected = true;
                 }
            }
        }

        /// <summary>
        /// inverse all 
        /// </summary>
        private void InverseAllTask()
        {
            if (UUTTypeList == null || UUTTypeList.Count == 0)
                return;
            foreach (var UUTData in UUTTypeList)
            {
                if (null == UUTData.ScanedUUTTaskList || UUTData.ScanedUUTTaskList.Count == 0)
                {
                    continue;
                }

                foreach (var task in UUTData.ScanedUUTTaskList)
                {
                    // Each task is flipped on its own, so a mixed selection stays mixed but
                    // reversed.
                    task.IsSelected =! task.IsSelected;
                }
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// Get Resolution 
        /// </summary>
        /// <param name="scanedTask"></param>
        /// <returns></returns>
        public double GetValidResolution(ScanedTask scanedTask)
        {
            // 0.01 is both the default text used when there is no reading and the starting value
            // of dRes.
            double dRes = 0.01;
            // Gives an empty string when the list is null or empty, and null when the first entry
            // is null; the next line maps both to the default.
            string readingText = scanedTask?.AsFoundCalibrationDataList?.Count > 0 ? scanedTask.AsFoundCalibrationDataList[0]?.ReadingValueUp : "";
            readingText = string.IsNullOrEmpty(readingText) ? dRes.ToString() : readingText;

            // A failed parse leaves dRes at 0. Its text "0" has no point, so the method then
            // returns 0 through the else branch.
            double.TryParse(readingText, out dRes);

            // Counts the digits after the decimal point of the parsed value, e.g. "12.345" gives 6
            // - 2 - 1 = 3 and a step of 0.001. With no point the count is 0, so a non-zero whole
            // number such as "12" gives a step of 1.
            string sRes = dRes.ToString(CultureInfo.InvariantCulture);
            int decimalCount = sRes.IndexOf(".") < 0 ? 0 : sRes.Length - sRes.IndexOf(".") - 1;
            // The else branch is reached only when the parsed value has no decimal point and
            // equals zero.
            if (decimalCount > 0 || dRes != 0)
            {
                // For "3.25" decimalCount is 2, giving 1 / 100 = 0.01, rounded to two places to
                // remove binary noise.
                return Math.Round(1.0 /(Math.Pow(10, decimalCount)), decimalCount);
            }
            else
            {
                return dRes;
            }
        }
        #endregion
        #region Application Command 
        public void Setting()
        {
            SerialPortSettingViewModel vm = new SerialPortSettingViewModel();
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.TaskImportAssistant.SerialPortSettingView", vm, null);
        }
        public void Exit(System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The confirmation and thread abort happen only while a read is running and a
                // cancellable close event was passed in.
                if (IsReadingData)
                {
                    if (e != null)
                    {
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IFEXITISREADINGDATA"), MessageBoxResult.No) != MessageBoxResult.Yes)
                        {
                            // Cancelling the event keeps the window open, and returning here
                            // leaves the device open and the read running.
                            e.Cancel = true;
                            return;
                        }

                        thrReadData.Abort();
                    }
                }

                if (null != ScanedDevice)
                {
                    ScanedDevice.Close();
                }

                // False is passed as the close result. This is reached whether or not a device was
                // scanned.
                RaiseCloseRequest(false);
            }
            catch
            {
 
            }
            
        }
        public override bool SupportQueryCalibratorData
        {
            get
            {
                return true ;
            }
        }
        public override void QueryCalibratorData()
        {
            this.SelecteGauge();
        }
        #endregion
    }
}
